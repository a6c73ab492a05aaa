using UnityEngine;

/// <summary>
/// A focus ring the Tacorazzi fires at the opponent: from its starting point (the Tacorazzi, as it
/// flies), or else from where it was shot, it closes in on its target, shrinking from its scale
/// down to 1, then goes back to its pool. All go when the photo is taken ("DestroyConcentrique").
/// </summary>
public class Concentrique : Base
{
	public Transform toConcentrateOn;

	public Transform startingPoint;

	public bool isSuper;

	public float scale = 10f;

	/// <summary>
	/// Ticks from the shot to the target.
	/// </summary>
	public int focusTime = 20;

	private Vector3 from;

	private int tick;

	public void Instantiate2()
	{
		from = transform.position;
		tick = 0;
		transform.localScale = new Vector3(scale, scale, 1f);
		pup.Listen("DestroyConcentrique", pup.Pool);
		pup.SetUpdate(Focus, "focus");
	}

	private void Focus()
	{
		if (startingPoint != null)
		{
			from = startingPoint.position;
		}
		float t = Mathf.Min(1f, (float)++tick / focusTime);
		Vector3 to = toConcentrateOn.position;
		to.z = from.z;
		transform.position = Vector3.Lerp(from, to, t);
		float s = Mathf.Lerp(scale, 1f, t);
		transform.localScale = new Vector3(s, s, 1f);
		if (t >= 1f)
		{
			pup.Pool();
		}
	}
}
