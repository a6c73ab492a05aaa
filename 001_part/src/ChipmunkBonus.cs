/*
 * Moves a bouncing bonus object that scrolls left with the world, rebounds off a floor at y -570,
 * spins and kills any BasicEnemy it touches. OnInstantiate replaces the default fixed update with
 * update and update2 and hooks barrel events: "LaunchFromBarrel" freezes vertical speed,
 * "UnfreezeBarrelY" releases it and "UnBarrel" switches to landed physics.
 */
using UnityEngine;

public class ChipmunkBonus : BasicSimpleEntity
{
	public float vR;

	private bool launched;

	public bool launched2;

	public bool lastBarrel;

	private bool landed;

	public override void update()
	{
		base.update();
		x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;
		if (y < -570f && vY < 0f)
		{
			y = -570f;
			// Horizontal speed after a bounce never drops below -10: for vX 0, 0 * 0.9 - 25 gives
			// -25, which is clamped to -10.
			vX *= 0.9f;
			vX -= 25f;
			if (vX < -10f)
			{
				vX = -10f;
			}
			// The spin reverses with a random factor of 0.5 to 1.5 and is capped at 300 either
			// way.
			vR *= Random.Range(-0.5f, -1.5f);
			if (vR > 300f)
			{
				vR = 300f;
			}
			else if (vR < -300f)
			{
				vR = -300f;
			}
			vY += Random.Range(-5, 25);
			if (!landed)
			{
				// The first rebound keeps 70 percent of the vertical speed, later ones 80 percent.
				vY = Mathf.Abs(vY) * 0.7f;
			}
			else
			{
				vY = Mathf.Abs(vY) * 0.8f;
			}
			landed = true;
		}
		if (x <= -1000f)
		{
			GetDestroyed();
		}
		myTrans.Rotate(new Vector3(0f, 0f, vR));
		col.CheckCollisions();
	}

	private void update2()
	{
		if (!landed)
		{
			vY -= 0.4f;
			if (vY < 0f)
			{
				vY *= 0.98f;
			}
		}
		else
		{
			vY -= 1f;
		}
		if (launched)
		{
			vY = 0f;
		}
		if (!launched && !landed)
		{
			// Closes 1/25 of the gap to the main character's speed each frame: with vX 0 and speed
			// 50 it gains 2.
			vX += (vX * 24f + MainChar.instance.generalSpeed) / 25f - vX;
		}
	}

	public void GetDestroyed()
	{
		pup.Pool();
	}

	public override void OnInstantiate()
	{
		pup.Listen("UnfreezeBarrelY", onUnfreezeBarrelY);
		pup.Listen("LaunchFromBarrel", onLaunch);
		pup.Listen("UnBarrel", onUnBarrel);
		launched2 = false;
		landed = false;
		lastBarrel = false;
		launched = false;
		// Collisions stay off for the first 15 frames after spawning.
		col.enabled = false;
		pup.WaitToDo(delegate
		{
			col.enabled = true;
		}, 15);
		base.OnInstantiate();
		pup.SetUpdate(null, "mainUpdate", UpdatePhase.Fixed);
		pup.SetUpdate(update, "mainUpdateBARREL", UpdatePhase.Update, 2);
		pup.SetUpdate(update2, "mainUpdateBARREL2", UpdatePhase.Late, 2);
	}

	private void onUnBarrel()
	{
		landed = true;
	}

	private void onLaunch()
	{
		launched = true;
	}

	private void onUnfreezeBarrelY()
	{
		launched = false;
	}

	private void OnFinishState()
	{
		GetDestroyed();
	}

	private void OnPool()
	{
		GetComponent<Renderer>().enabled = true;
	}

	public void dieForNothing()
	{
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/BarrelSinglePart");
		Puppet.instantiate("MainCharEffects/ExplosionBig", base.transform.position + new Vector3(0f, 0f, -30f)).GetComponent<Explosion>().init2();
		GetDestroyed();
	}

	protected override void Attack(Base colliding, string colIdentity)
	{
		if (colliding is BasicEnemy)
		{
			(colliding as BasicEnemy).dieForNothing();
		}
		base.Attack(colliding, colIdentity);
	}
}
