/*
 * Drives a chipmunk crate that starts knocked back, hovers near the main character, and then
 * either flies off as a rocket or falls and explodes. OnInstantiate adds the crate to a static
 * repel list shared by all instances and listens for the ChipmunkSuccess and ChipmunkFinished
 * calls. On success, the crate waits a delay based on its order, steers toward a screen point and
 * lights the rocket when RocketAtDestination fires. On failure, it swaps in FallUpdate and update2
 * on separate update slots. OnPool and OnDestroy remove the crate from the repel list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChipmunkCrateGot : BasicSimpleEntity
{
	Vector3 diff;
	public int order;
	Transform toFol;

	public float vR;
	bool launched;
	public bool launched2;
	bool landed;

	Vector2 targetPoint;
	float phase;

	/// <summary>
	/// Holds the transforms of every live crate. Each update pushes away from the others, with a
	/// radius and strength set by the crate's phase.
	/// </summary>
	static List<Transform> repels = new List<Transform>();

	public bool succeeding;
	public bool preparing;

	float spdBack;

	ParticleSystem smoke;
	ParticleSystem.EmissionModule emission;

	bool knockingBack;

	Renderer flame;

	public override void OnInstantiate()
	{
		base.OnInstantiate();

		col.enabled = false;

		toFol = GameHelper.instance.camera.transform;
		diff = MainChar.instance.transform.position - toFol.position;

		vX = 35;
		vY = 25;

		// Starts in knockback: update spins the crate and pulls it left and down until it is less
		// than 50 units right of the character while moving left.
		knockingBack = true;

		GameMaster.caller.Listen("ChipmunkFinished", OnFailed);
		GameMaster.caller.Listen("ChipmunkSuccess", OnSuccess);

		repels.Add(transform);

		succeeding = false;
		preparing = false;

		spdBack = 0;
		flame = transform.Find("flame").GetComponent<Renderer>();

		smoke = transform.Find("fireworkBoucane").GetComponent<ParticleSystem>();
		emission = smoke.emission;

		StopRocket();

		GoTowardNewPoint();
	}

	void StopRocket()
	{
		emission.enabled = false;
		flame.enabled = false;
	}

	/// <summary>
	/// targetPoint is refreshed every 10 to 30 updates until success.
	/// </summary>
	void GoTowardNewPoint()
	{
		GameMaster.caller.CancelListen("RocketAtDestination", OnReachedCenter);

		targetPoint = new Vector2(Random.Range(80, 120), Random.Range(-500, -600));

		pup.WaitToDo(GoTowardNewPoint, Random.Range(10, 30), "moveTarget");
	}

	public override void update()
	{
		int i = repels.Count;
		Vector2 dif;
		while(i-->0)
		{
			if(repels[i] == transform) continue;

			Vector2 toFleeFrom = transform.position - repels[i].position;
			float mag = toFleeFrom.magnitude;
			// Repulsion per neighbour: while preparing, within 140 units, velocity gains
			// 30+50×spdBack and position 13 along the push. While succeeding, within 70 units, the
			// gains are 5 and 1. Otherwise, within 20 units, only velocity gains 0.5.
			if(preparing)
			{
				if(mag >= 140) continue;
				toFleeFrom.Normalize();

				vX += toFleeFrom.x * (spdBack * 50 + 30);
				vY += toFleeFrom.y * (spdBack * 50 + 30);

				x += toFleeFrom.x * 13;
				y += toFleeFrom.y * 13;
			}
			else if(succeeding)
			{
				if(mag >= 70) continue;
				toFleeFrom.Normalize();

				vX += toFleeFrom.x * 5;
				vY += toFleeFrom.y * 5;

				x += toFleeFrom.x * 1;
				y += toFleeFrom.y * 1;
			}
			else
			{
				if(mag >= 20) continue;
				toFleeFrom.Normalize();

				vX += toFleeFrom.x * 0.5f;
				vY += toFleeFrom.y * 0.5f;
			}
		}

		// Damping applies only after knockback: 0.9 per frame, except 0.8 while succeeding and no
		// longer preparing.
		if(!knockingBack)
		{
			if(!succeeding)
			{
				vX *= 0.9f;
				vY *= 0.9f;
			}
			else if(preparing)
			{
				vX *= 0.9f;
				vY *= 0.9f;
			}
			else
			{
				vX *= 0.8f;
				vY *= 0.8f;
			}
		}
		
		if(succeeding)
		{
			if(preparing)
			{
				// While preparing, the target is the viewport point at half width and 40% height.
				// Once the crate is less than 100 units left of it, or past it, the crate
				// broadcasts RocketAtDestination and also calls OnReachedCenter directly.
				dif = (Vector2) GameHelper.instance.camera.cam.ViewportToWorldPoint(new Vector3(0.5f, 0.4f, 0)) - (Vector2) transform.position;

				if(dif.x < 100)
				{
					GameMaster.caller.Call("RocketAtDestination");
					OnReachedCenter();
				}
			}
			else
			{
				dif = MainChar.instance.transform.position - transform.position;
			}
		}
		else
		{
			// Before success, the target is 130 units left of and 90 above the character.
			dif = MainChar.instance.transform.position + new Vector3(-130, 90) - transform.position;
		}

		Vector2 rotOfVel = new Vector2(vX, vY);

		// Before success, the facing vector gets +22 in x and an x of at least 1, so the crate
		// never faces backward.
		if(!succeeding)
		{
			rotOfVel += new Vector2(22, 0);
			rotOfVel.x = Mathf.Max(1, rotOfVel.x);
		}

		if(!knockingBack)
		{
			transform.rotation = Quaternion.LerpUnclamped(
				transform.rotation, 
				GameMaster.DirectionToRotation(GameMaster.Rotate(rotOfVel, 90), 0),
				0.1f);
		}
		else
		{
			transform.Rotate(new Vector3(0, 0, 14));

			if(MainChar.instance.transform.position.x - transform.position.x > -50 && vX < 0) RestartRocket();
		}

		// Steering strength is 2 normally and 3 while preparing. After preparing it is spdBack+1,
		// and spdBack grows 0.15 per frame up to 10, so the pull builds from 1 to 11.
		float mult = 2;
		if(succeeding)
		{
			if(!preparing)
			{
				mult = spdBack;
				spdBack += 0.15f;
				if(spdBack > 10) spdBack = 10;
			}

			mult += 1;
		}

		if(!knockingBack)
		{
			// Outside a 30-unit dead zone, each axis accelerates toward the target: x by 0.75×mult
			// and y by mult. For example, mult 2 and dif (50, -10) add 1.5 to vX only.
			float range = 30;
			if(dif.x > range)
			{
				if(succeeding)
				{
					vX += mult * 0.75f;
				}
				else
				{
					vX += mult * 0.75f;
				}
			}
			else if(dif.x < -range)
			{
				if(succeeding)
				{
					vX -= mult * 0.75f;
				}
				else
				{
					vX -= mult * 0.75f;
				}
			}

			if(dif.y > range)
			{
				vY += mult;
			}
			else if(dif.y < -range)
			{
				vY -= mult;
			}

			// Before success, a sine wobble with a random phase step makes the crate bob.
			if(!succeeding)
			{
				vY += Mathf.Sin(phase) * 0.66f;
				phase += Random.Range(0.15f, 0.25f);
			}
		}
		else
		{
			// During knockback the crate is pulled left and down at a fixed rate.
			vX -= 1.5f;
			vY -= 0.8f;
		}

		base.update();
	}

	void RestartRocket()
	{
		knockingBack = false;
	}

	void OnReachedCenter()
	{
		vX *= 0.75f;
		preparing = false;
		emission.enabled = true;
		flame.enabled = true;
	}

	void FallUpdate()
	{
		base.update();
		x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;

		if(y < -570 && vY < 0)
		{
			GetExploded();
		}

		if(x <= -1000)
		{
			GetDestroyed();
		}

		myTrans.Rotate(new Vector3(0, 0, vR));

		Vector2 rotOfVel = new Vector2(vX - GameHelper.instance.generalSpeed + 10, vY);
		transform.rotation = GameMaster.DirectionToRotation(GameMaster.Rotate(rotOfVel, 90), 0);

		col.CheckCollisions();
	}

	void update2()
	{
		vY -= 1.2f;
		// Eases vX toward the character's generalSpeed by 1/25 of the gap each frame until
		// launched or landed.
		if(!launched && !landed) vX += (vX * 24 + MainChar.instance.generalSpeed) / 25 - vX;
	}

	void GetDestroyed()
	{
		pup.Pool();
	}

	void OnSuccess()
	{
		// Staggers the crates by order: for example, order 2 gives a delay of 12 to 15.
		int fromOrder = order * 6 + Random.Range(0, 4);

		pup.WaitToDo(OnSuccess2, fromOrder, "successWait");

		GameMaster.caller.CancelListen("ChipmunkFinished", OnFailed);
		GameMaster.caller.CancelListen("ChipmunkSuccess", OnSuccess);
		pup.CancelWaitToDo("moveTarget");

		GameMaster.caller.Listen("RocketAtDestination", OnReachedCenter);

		if(knockingBack) RestartRocket();
	}

	void OnSuccess2()
	{
		vX = Random.Range(15, 15);
		vY = Random.Range(10, 10);

		succeeding = true;
		preparing = true;

		col.enabled = true;
	}

	void OnFailed()
	{
		StopRocket();

		// Failure throws the crate forward at world speed plus 10 to 19 and enables its collider.
		vX = GameHelper.instance.generalSpeed + Random.Range(10, 20);
		vY *= 0.75f;

		col.enabled = true;

		GameMaster.caller.CancelListen("ChipmunkFinished", OnFailed);
		GameMaster.caller.CancelListen("ChipmunkSuccess", OnSuccess);
		GameMaster.caller.CancelListen("RocketAtDestination", OnReachedCenter);

		// Replaces the main update with the falling pair at priority 2. FallUpdate moves the crate
		// with the world, explodes it below y -570 while falling, and pools it past x -1000.
		// update2 adds gravity.
		pup.SetUpdate(null, "mainUpdate");
		pup.SetUpdate(FallUpdate, "mainUpdateBARREL", UpdatePhase.Update, 2);
		pup.SetUpdate(update2, "mainUpdateBARREL2", UpdatePhase.Late, 2);
	}

	void OnPool()
	{
		GameMaster.caller.CancelListen("ChipmunkFinished", OnFailed);
		GameMaster.caller.CancelListen("ChipmunkSuccess", OnSuccess);
		GameMaster.caller.CancelListen("RocketAtDestination", OnReachedCenter);

		// The crate must leave the shared list, or the remaining crates would keep pushing away
		// from a pooled transform.
		repels.Remove(transform);
	}

	void OnDestroy()
	{
		repels.Remove(transform);
	}

	public void GetExploded()
	{
		AudioController.Play("BB3_SFX_Bomb_Squash");
		Puppet.instantiate("MainCharEffects/ExplosionMidNotStomp", transform.position + new Vector3(0, 0, -30)).
			GetComponent<Explosion>().init2(1);
		pup.Pool();
	}

	public void dieForNothing()
	{
		GetExploded();
	}
}
