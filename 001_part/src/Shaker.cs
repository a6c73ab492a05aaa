using UnityEngine;

/// <summary>
/// Shakes the camera: for time seconds it is thrown about by up to amount (x, y), vibrations
/// times, the swing fading by decay.
/// </summary>
public class Shaker : MonoBehaviour
{
	float timeLeft;
	float duration;
	Vector2 amount;
	int vibrations;
	Vector3 offset;

	public void Shock(float time, Vector2 amount, int vibrations, float decay)
	{
		this.timeLeft = this.duration = time;
		this.amount = amount;
		this.vibrations = Mathf.Max(1, vibrations);
	}

	void LateUpdate()
	{
		transform.localPosition -= offset;
		offset = Vector3.zero;
		if (timeLeft <= 0)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		float left = Mathf.Clamp01(timeLeft / duration);
		float swing = Mathf.Sin((1 - left) * vibrations * Mathf.PI);
		offset = new Vector3(amount.x * swing * left, amount.y * swing * left, 0);
		transform.localPosition += offset;
	}
}
