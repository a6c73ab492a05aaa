/*
 * Slides left 100 units per update, scaled by time scale, and pools at x -1800.
 */
using UnityEngine;

public class ChipmunkCrateCenter : BasicSimpleEntity
{
	public override void update()
	{
		base.transform.Translate(-100f * time.timeScale, 0f, 0f, (Transform)null);
		if (x <= -1800f)
		{
			pup.Pool();
		}
	}
}
