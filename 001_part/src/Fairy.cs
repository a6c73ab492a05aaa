using UnityEngine;

/// <summary>
/// A helper that trails the hero through the run: each frame ("mainUpdate") it is pulled towards
/// a point dist units behind what it follows, with followForce and slowed by followFrict, and
/// floats up and down around it (floatMult times its usual bob). The kinds (chili bomb, pesos
/// pals, pinata, tacorazzi) set their own follow values in OnLaunch.
/// </summary>
public class Fairy : Base
{
	public float vX;

	public float vY;

	public Transform toFollow;

	protected float followFrict = 0.8f;

	protected float followForce = 0.04f;

	protected float dist = 120;

	protected float floatMult = 1;

	float floatPhase;

	/// <summary>
	/// Set by a launch: the next follow step puts the helper at its place beside the hero at
	/// once, instead of flying there.
	/// </summary>
	protected bool launched;

	protected virtual void OnInstantiate()
	{
		vX = 0;
		vY = 0;
		// A helper brought before the hero is in the run waits for the launch to follow him.
		toFollow = MainChar.instance != null ? MainChar.instance.trans : null;
		pup.Listen("LaunchBegin", OnLaunch);
		pup.Listen("endGameplay", OnDestroyFairies);
		pup.SetUpdate(FollowBurrito, "mainUpdate");
	}

	protected virtual void OnLaunch()
	{
		toFollow = MainChar.instance.trans;
		launched = true;
		pup.SetUpdate(FollowBurrito, "mainUpdate");
	}

	protected virtual void FollowBurrito()
	{
		if (toFollow == null)
		{
			return;
		}
		floatPhase += 0.08f;
		Vector3 target = toFollow.position + new Vector3(-dist, Mathf.Sin(floatPhase) * 10 * floatMult, 0);
		if (launched)
		{
			launched = false;
			vX = 0;
			vY = 0;
			trans.position = new Vector3(target.x, target.y, trans.position.z);
			return;
		}
		vX = (vX + (target.x - trans.position.x) * followForce) * followFrict;
		vY = (vY + (target.y - trans.position.y) * followForce) * followFrict;
		trans.position += new Vector3(vX, vY, 0);
	}

	protected virtual void OnDestroyFairies()
	{
		pup.Pool();
	}
}
