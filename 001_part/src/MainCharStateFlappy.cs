/*
 * Runs a flapping special state for the character. On entry it attaches a sparkle emitter, spawns
 * a chest, raises the camera and subscribes to "FinishFlappyGame". Each click sets a fixed upward
 * speed, and OnUpdate pulls vY down every update. The exit path runs through OnFinishFlappyGame,
 * guarded by finished so its effects happen once. The succeeded flag, set by Success, decides
 * whether the key-popping effects play.
 */
using UnityEngine;

public class MainCharStateFlappy : MainCharState
{
	private bool canClick;

	private bool finished;

	private bool succeeded;

	private ParticleSystem keyWizardParticles;

	private GameObject keyWizardGO;

	private Transform AnchorParticlesWizard;

	public override void OnStart()
	{
		// Drops any pending wait named "finishFlappy" so it cannot fire during this run.
		MainCharState.pup.CancelWaitToDo("finishFlappy");
		MissionMaster2.Call("startSpecial");
		MainCharState.pup.WaitToDo(delegate
		{
			MissionMaster2.Call("inGumdalf");
		}, 1, null, UpdatePhase.Late);
		AudioController.Play("BB3_SFX_Wizard_Activate");
		this.AnchorParticlesWizard = MainCharState.myChar.transform.Find("AnchorParticlesWizard").transform;
		this.keyWizardGO = Puppet.instantiate("enemies/99_misc/sparkleWizardParticler");
		this.keyWizardGO.transform.parent = this.AnchorParticlesWizard;
		this.keyWizardGO.transform.localPosition = Vector3.zero;
		this.keyWizardGO.SetActive(true);
		this.keyWizardGO.transform.localRotation = default(Quaternion);
		this.keyWizardParticles = this.keyWizardGO.GetComponent<ParticleSystem>();
		this.keyWizardParticles.Play();
		this.canClick = true;
		MainCharState.myChar.inNormalState = false;
		base.OnStart();
		MainCharState.myChar.playAnim("flappyIdle", true);
		// The chest goes at the character's x and y, with z 0.6 lower than the character's.
		Puppet.instantiate("enemies/FlappyChest", new Vector3(MainCharState.myChar.x, MainCharState.myChar.y, MainChar.instance.transform.position.z - 0.6f));
		GameMaster.caller.Listen("FinishFlappyGame", new System.Action(this.OnFinishFlappyGame));
		MainCharState.myChar.repositionCam(new Vector2(MainCharState.myChar.defaultCamPos.x, 350f), 0.1f);
		// Random.Range with ints excludes the upper bound, so this passes a value from 38 to 42.
		MainCharState.myChar.SetvYAfter(Random.Range(38, 43));
		this.finished = false;
		this.succeeded = false;
		// Adding FirstFlappyHit before scheduling means the popup and star are queued only the
		// first time, and only while the cactus is still locked.
		if (!SaveObject.Get<Progress>().isCactusUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstFlappyHit))
		{
			GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstFlappyHit);
			MainCharState.pup.WaitToDo(delegate
			{
				UI.GetPage("pop_tutoFlappy", true).Show();
			}, 15, null, UpdatePhase.Late);
			MainCharState.pup.WaitToDo(delegate
			{
				MainCharState.myChar.GetStar("FirstFlappyHit");
			}, 20, null, UpdatePhase.Late);
		}
	}

	private void OnFinishFlappyGame()
	{
		// Both the FinishFlappyGame event and OnFinish call this, so without the flag the
		// particles and boost would repeat.
		if (this.finished)
		{
			return;
		}
		this.finished = true;
		GameMaster.caller.Call("ClearFlappyGame");
		GameMaster.caller.CancelListen("FinishFlappyGame", new System.Action(this.OnFinishFlappyGame));
		GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/FlappyWizHatPart", 0f, 0f, -5f, 15f, false);
		if (!this.succeeded)
		{
			AudioController.Play("__BB3_SFX_Key_Popping");
			GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/FlappyKeyPart", 0f, 0f, -5f, 15f, false);
		}
		// The minimum bounce is 18 to 21. forceBoost true is what this state's
		// receiveVerticalBoost override needs before it passes a boost on.
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.66f, Random.Range(18, 22), false, true);
		this.Finish();
	}

	public void Finish()
	{
		MainCharState.myChar.QuitSpecial();
	}

	public override void OnLand()
	{
		MainCharState.myChar.midExplosion();
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.66f, Random.Range(22, 26), false, true);
		MainCharState.myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.33f, 0.5f, true);
		GameMaster.caller.Call("ClearFlappyGame");
		MainCharState.myChar.QuitSpecial();
		base.OnLand();
	}

	public override void OnClick()
	{
		if (this.canClick)
		{
			this.Flap();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// This is a constant pull with no time scaling. After a flap to 28, vY stays positive for
		// 70 updates.
		MainCharState.myChar.vY -= 0.4f;
	}

	private void Flap()
	{
		// Above y 2000 flaps are weaker. canClick stays false until the 6-step "flapCooldown" wait
		// runs, and OnClick ignores clicks until then.
		if (MainCharState.myChar.y < 2000f)
		{
			MainCharState.myChar.vY = 28f;
		}
		else
		{
			MainCharState.myChar.vY = 10f;
			this.canClick = false;
			MainCharState.pup.WaitToDo(delegate
			{
				this.canClick = true;
			}, 6, "flapCooldown", UpdatePhase.Late);
		}
	}

	public override void receiveVerticalBoost(float boost, float minBounce = 18f, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0f)
	{
		// While flapping, only forced vertical boosts get through and unforced bounces are
		// dropped.
		if (forceBoost)
		{
			base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
		}
	}

	public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
	{
		// The non-short-circuit | evaluates both sides. An unforced boost of 3 is dropped, while 6
		// or any forced boost passes.
		if (horizontalBoost > 5f | forceBoost)
		{
			base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
		}
	}

	/// <summary>
	/// Landing on a gummy has no effect in this state.
	/// </summary>
	public override void OnLandOnGummy(BasicEnemy enem)
	{
	}

	public override void OnFinish()
	{
		MissionMaster2.Call("specialFinished");
		MissionMaster2.Call("outGumdalf");
		// The emitter is stopped, hidden and pooled, so keyWizardGO must already be set by
		// OnStart.
		this.keyWizardParticles.Stop();
		this.keyWizardGO.SetActive(false);
		this.keyWizardGO.GetComponent<Puppet>().Pool();
		base.OnFinish();
		// If the event already ended the game, the finished flag makes this call return at once.
		this.OnFinishFlappyGame();
		MainCharState.myChar.repositionCam(MainCharState.myChar.defaultCamPos, 0.1f);
		base.StopControlFor(10);
	}

	public override void Success()
	{
		MissionMaster2.Call("gumdalfSuccess");
		// This flag makes a later OnFinishFlappyGame skip the key-popping sound and particles.
		this.succeeded = true;
		base.Success();
	}

	public override bool IsAnimOk(string anim)
	{
		// This is a substring test: "flappyIdle" passes, and any name without "flappy" is
		// rejected.
		return anim.Contains("flappy");
	}

	public override void OnDoor()
	{
		MainCharState.myChar.midExplosion();
		MainCharState.myChar.activateBoucaneAfterBurn();
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.33f, Random.Range(22, 25), false, true);
		MainCharState.myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.33f, 0.5f, true);
		base.OnDoor();
	}
}
