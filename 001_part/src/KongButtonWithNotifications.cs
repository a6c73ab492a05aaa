/*
 * When enabled and the API check passes, shows the child "notifications" badge with the sprite for
 * the notification count, capped at 9, or hides the badge when the count is zero.
 */
using UnityEngine;

public class KongButtonWithNotifications : MonoBehaviour
{
	void OnEnable()
	{
		if (!Kong.APIVerification())
		{
			return;
		}

		int count = Kong.api.Services.GetNotificationCount();

		tk2dSprite notifications = transform.Find("notifications").GetComponent<tk2dSprite>();

		if (count > 0)
		{
			notifications.GetComponent<Renderer>().enabled = true;
			count = Mathf.Min(count, 9);
			notifications.SetSprite("notification_" + count);
		}
		else
		{
			notifications.GetComponent<Renderer>().enabled = false;
		}
	}
}
