using UnityEngine;

public class KongButtonWithNotifications : MonoBehaviour
{
	void OnEnable()
	{
		if (!Kong.APIVerification())
		{
			return;
		}

		int num = Kong.api.Services.GetNotificationCount();

		tk2dSprite notifications = transform.Find("notifications").GetComponent<tk2dSprite>();

		if (num > 0)
		{
			notifications.GetComponent<Renderer>().enabled = true;
			// Badge sprites exist only up to "notification_9", so larger counts show as 9.
			num = Mathf.Min(num, 9);
			notifications.SetSprite("notification_" + num);
		}
		else
		{
			notifications.GetComponent<Renderer>().enabled = false;
		}
	}
}
