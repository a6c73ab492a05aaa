/*
 * Moves a bouncing dog that hops to random x targets and explodes when a door or game event calls
 * for it. OnInstantiate subscribes to GameMaster events that choose the exit: "outHunnyPotter"
 * leads to a delayed explosion, "DoorSlammed" explodes at once, "finishDogsNow" explodes at the
 * door, and "DoorBusted" pools without an explosion. Once a door exists, DetectDoor explodes the
 * dog when it passes 100 units left of the door. OnPool removes the GameMaster listeners again.
 */
using DG.Tweening;
using UnityEngine;

public class DupliDogDog : BasicSimpleEntity
{
	private float vR;

	private ParticleSystem syst;

	public Color[] colors;

	private bool willExplode;

	private bool wantsToExplode;

	private BlackToWhiteShaderManager bw;

	protected override void Awake()
	{
		base.Awake();
		bw = GetComponent<BlackToWhiteShaderManager>();
	}

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		willExplode = false;
		Bounce();
		if (Door.inst == null)
		{
			pup.Listen("nextDoor", OnNextDoor);
		}
		else
		{
			OnNextDoor();
		}
		GameMaster.caller.Listen("outHunnyPotter", ExplodeInDelay);
		GameMaster.caller.Listen("DoorBusted", OnDoorBusted);
		GameMaster.caller.Listen("DoorSlammed", ExplodeNow);
		GameMaster.caller.Listen("finishDogsNow", ExplodeNowDoor);
		bw.WhiteShader();
		spr.color = Color.white;
		// Flashes from white to black tint over 0.5 s, then RevertColor restores the black shader
		// with a white tint.
		spr.DOColor(Color.black, 0.5f).OnComplete(RevertColor);
	}

	private void OnNextDoor()
	{
		pup.SetUpdate(DetectDoor, "detectDoor");
	}

	private void DetectDoor()
	{
		if (Door.inst == null)
		{
			// Polling stops once the door is gone.
			pup.CancelUpdate("detectDoor");
		}
		else if (base.transform.position.x > Door.inst.x - 100f)
		{
			ExplodeNowDoor();
		}
	}

	private void OnDoorBusted()
	{
		pup.Pool();
	}

	private void RevertColor()
	{
		bw.BlackShader();
		spr.color = Color.white;
	}

	private void ExplodeNowDoor()
	{
		ExplodeNow();
		Vector3 position = syst.transform.position;
		// Puts the splurt at the door line and stops its drift after ExplodeNow has spawned it.
		position.x = Door.inst.x - 100f;
		syst.transform.position = position;
		syst.GetComponent<EnemySplurt>().vX = 0f;
	}

	private void ExplodeInDelay()
	{
		willExplode = true;
		pup.WaitToDo(delegate
		{
			// Pushes the dog upward relative to the player's vertical speed, less when it is above
			// the player.
			vY = MainChar.instance.vY * 1f + Random.Range(-10, 50) - (y - MainChar.instance.y) * 0.0075f;
		}, Random.Range(0, 15), "goUpDelay");
		// Explodes only after a wait of 0 to 59 frames.
		pup.WaitToDo(ExplodeNextTimeYouHaveChance, Random.Range(0, 60), "explodeDelay");
	}

	private void ExplodeNextTimeYouHaveChance()
	{
		pup.SetUpdate(WantToExplodeUpdate, "wantToExplode");
		// If the apex test never passes, a fallback explodes the dog 150 to 169 frames later.
		pup.WaitToDo(ExplodeNow, Random.Range(150, 170), "explodeDelay");
	}

	private void WantToExplodeUpdate()
	{
		// Explodes near the top of a hop, when vertical speed is under 13, and only within 600
		// units of the camera vertically.
		if (Mathf.Abs(vY) < 13f && Mathf.Abs(base.transform.position.y - GameHelper.instance.camera.transform.position.y) < 600f)
		{
			ExplodeNow();
		}
	}

	private void ExplodeNow()
	{
		Puppet.instantiate("enemies/99_misc/BigSmackExplosion", base.transform.position + new Vector3(0f, 0f, -20f));
		GameHelper.instance.shaker.Shock(0.3f, new Vector2(60f, 60f), 16, 1f);
		syst = Puppet.instantiate("MainCharEffects/EnemyExplosionByCottonSplurt", base.transform.position + new Vector3(0f, 10f, 20f)).GetComponent<ParticleSystem>();
		ParticleSystem.MainModule main = syst.main;
		main.startColor = colors[Random.Range(0, colors.Length)] * new Color(1f, 1f, 1f, 0.8f);
		// The splurt is attached to the dog's parent rather than to the dog, which is about to be
		// pooled.
		syst.transform.parent = base.transform.parent;
		Puppet.instantiate("MainCharEffects/ExplosionBigNoBoucane", base.transform.position).GetComponent<Explosion>().init2();
		AudioController.Play("PPG_SFX_DuplicationDog_DuplicatedDog_Exploding_02");
		pup.Pool();
	}

	private void OnPool()
	{
		GameMaster.caller.CancelListen("outHunnyPotter", ExplodeInDelay);
		GameMaster.caller.CancelListen("finishDogsNow", ExplodeNowDoor);
		GameMaster.caller.CancelListen("DoorBusted", OnDoorBusted);
		GameMaster.caller.CancelListen("DoorSlammed", ExplodeNow);
	}

	public override void update()
	{
		base.update();
		vY -= 2.2f * time.timeScale;
		base.transform.Rotate(new Vector3(0f, 0f, vR * time.timeScale));
		if (y <= -490f)
		{
			Bounce();
		}
	}

	private void Bounce()
	{
		vX = 0f;
		if (willExplode)
		{
			// An exploding dog keeps 90 percent of its falling speed when that is greater than the
			// random 15 to 69 hop.
			vY = Mathf.Max(-vY * 0.9f, Random.Range(15, 70));
		}
		else
		{
			vY = Random.Range(15, 70);
		}
		float targetX = Random.Range(-400, 1900);
		float distanceX = targetX - base.transform.position.x;
		// The duration is distance over 1000 - 10 * vY: with vY 50 the speed is 500, so 1000 units
		// take 2 seconds.
		pup.Tween("moveX", base.transform.DOMoveX(targetX, Mathf.Abs(distanceX) / (1000f - vY * 10f)).SetEase(Ease.OutQuad));
		vR = Random.Range(-5, -15);
		AudioController.Play("PPG_SFX_DuplicationDog_DuplicatedDog_Barking");
	}
}
