/*
 * Runs a scrolling mole enemy whose inner "inside" child bobs nonstop. startWaving and
 * startWavingAgain start each other through OnComplete, moving it between y 2 and -2 every 0.15 s.
 * A golden mole moves slower and shows a diamond child, which it loses when smashed. It asks the
 * main character to focus once when close and reports "GoldenMoleMissed" while it is past x -450.
 */
using UnityEngine;
using DG.Tweening;

public class Mole : BasicEnemy
{
	bool leading;
	ParticleSystem part;
	Transform insideShake;
	bool partWasPaused;
	public bool isGolden;
	bool slowed;
	int myId;
	Tweener twe;
	Ease easeType;
	float tweenTime;
	GameObject diamondMole;


	protected override void Awake()
	{
		insideShake = (transform.Find("inside").transform);
		base.Awake();
	}



	public override void OnInstantiate()
	{
		base.OnInstantiate();

		easeType = Ease.InOutQuad;
		tweenTime = .15f;

		startWavingAgain();

		if(isGolden)
		{
			diamondMole = trans.Find("inside/diamond").gameObject;
			diamondMole.SetActive(true);
		}

		if(part == null)
		{
			part = GetComponentInChildren<ParticleSystem>();
		}
		// The particle system is found and cached the first time, then cleared and restarted on
		// each spawn.
		if(part != null)
		{
			part.Clear();
			part.Play();
			
		}

		
		slowed = false;

		// Detaching from any parent keeps the mole's movement in world space.
		trans.parent = null;
		init2(1);
	}

	public override void update()
	{
		if(isGolden)
		{
			if(trans.position.x <= -450)
			{
				GameMaster.caller.Call("GoldenMoleMissed");
			}
			vX = -18;

		}
		else
		{
			vX = -30;


		}

		if(isGolden)
		{
			Vector2 dist = MainChar.instance.trans.position - trans.position;
			// Scaling y by 1.2 makes the trigger zone shorter vertically. A point straight above
			// at 300 counts as 360 and is inside, while one at 340 counts as 408 and is not.
			dist.y *= 1.2f;
			if(dist.magnitude < 400 && !slowed)
			{
				slowed = true;
				MainChar.instance.FocusOnBurrito(1,.2f);
			}
		}

		base.update();
		// smoothDeltaTime divided by 0.016666 counts 60 fps frames, so the scroll step is 1 times
		// generalSpeed at 60 fps and 2 times at 30 fps.
		if(!isDead)
		x += GameHelper.instance.generalSpeed*Time.smoothDeltaTime/.016666f*time.timeScale;

	}

	void OnDisable()
	{
		if(part != null)
		{
			// The pause state is saved here so OnEnable restarts only particles that were not
			// paused.
			partWasPaused = part.isPaused;
			part.Stop();
		}
	}

	void OnEnable()
	{
		if(!partWasPaused && part != null)
		{
			part.Play();
		}
	}




	void startWaving()
	{

		pup.Tween("wavingMole", insideShake.DOLocalMoveY(2,tweenTime).SetEase(easeType).OnComplete(startWavingAgain));
		pup.Tween("rotingMole",insideShake.DORotate(new Vector3(0,0,.66f),tweenTime*.66f,RotateMode.Fast).SetEase(Ease.InQuad));
	}






	void startWavingAgain()
	{
		pup.Tween("wavingMole", insideShake.DOLocalMoveY(-2,tweenTime).SetEase(easeType).OnComplete(startWaving));
		pup.Tween("rotingMole",insideShake.DORotate(new Vector3(0,0,-.66f),tweenTime*.66f,RotateMode.Fast).SetEase(Ease.InQuad));
	}

	public override void getSmashed()
	{
		if(isGolden)
		{
			AudioController.Play("BB3_SFX_Wizard_Impact");
			diamondMole.SetActive(false);
		}
		base.getSmashed();
	}

	public override void die()
	{
		MissionMaster2.Call("molegummyKilled");
		// Golden moles spawn the large particle burst, and other moles the small one.
		if(!isGolden)
		GameHelper.instance.spawnParticles(this,"enemies/02_particles/DrillMoleSmallPart");
		else
		GameHelper.instance.spawnParticles(this,"enemies/02_particles/DrillMoleBigPart");

		base.die();
	}
}
