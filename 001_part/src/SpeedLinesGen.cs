using UnityEngine;

/// <summary>
/// The speed lines across the screen while the hero flies: one each few frames at high speed,
/// from the pool, placed at a random height of the view. The hero switches it off when the run
/// enters a rift.
/// </summary>
public class SpeedLinesGen : MonoBehaviour
{
	public float minSpeed = 60;
	int wait;

	void Update()
	{
		if (GameHelper.instance == null || GameHelper.instance.generalSpeed < minSpeed || --wait > 0)
		{
			return;
		}
		wait = 4;
		Puppet.instantiate("MainCharEffects/speedLine", transform.position + new Vector3(1500, Random.Range(-600f, 600f), 10));
	}
}
