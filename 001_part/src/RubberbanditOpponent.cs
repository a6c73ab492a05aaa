/*
 * A ring opponent that spawns a rubber band on each of two clip events, at a fixed offset from its
 * position per side. Each band is attached to its transform. On a hit, it adds its own sound to
 * the base hit.
 */
using UnityEngine;
using GAF.Core;

public class RubberbanditOpponent : BasicRingOpponent
{
    Vector3 startPos;
    int numShots = 0;

    protected override void Start()
    {
        startPos = transform.position;

        base.Start();

        // Registered after base.Start, because clip is assigned there.
        clip.Listen("Shoot_Elastics_Left", OnShootLeft);
        clip.Listen("Shoot_Elastics_Right", OnShootRight);
    }

	void OnShootLeft(){
		AudioController.Play ("Shoot_Elastics");
		Puppet.instantiate ("enemies/00_opponents/RubberBand",transform.position + new Vector3(465,-120,0)).GetComponent<RubberBand> ().AddToMe (transform);
	}

	void OnShootRight(){
		AudioController.Play ("Shoot_Elastics");
		Puppet.instantiate ("enemies/00_opponents/RubberBand",transform.position + new Vector3(435,-155,0)).GetComponent<RubberBand> ().AddToMe (transform);

        // The post-increment compares the old count, so the 17th right shot (old value 16) and
        // every later one force the paparazzi loop and call OnOpen.
        if (numShots++ > 15)
        {
            clip.gotoAndPlay("paparazziLoop", false);
            OnOpen();
        }
	}

	public override void GetHit ()
	{
		base.GetHit ();

		AudioController.Play ("Rubber_Bandit_Hit");
	}
}
