/*
 * Runs the main character's duplicating-dog power-up state, which lasts a fixed time and ends
 * through Finish and then OnFinish. OnStart enlarges the collider, raises ground height, allows
 * endless stomping, attaches a balloon sprite and sets a timer tagged "quitSpecial" that calls
 * Finish after GummyStats.dupliDogTime. Each landing while control is allowed squashes the balloon
 * and lets it spring back. Until Finish runs, each such landing also spawns a dog clone and raises
 * generalSpeed. Vertical boosts are dropped unless forced, and horizontal boosts unless above 5 or
 * forced. OnFinish undoes the setup, cancels the tagged timers and pools the balloon.
 */
using UnityEngine;
using DG.Tweening;

public class MainCharStateDupliDog : MainCharState {

	/// <summary>
	/// Reset to zero on each OnStart; being static, the value is shared by all instances.
	/// </summary>
	public static float curNumStomp;
	public static float numStompToWin = 25;

	bool midAnim;
	bool lastStomp;
	float rot;
	int cooldownChangeRot;
	Transform balloonDeflate;
	Transform balloonFlated;
	tk2dSprite balloon;
	Vector3 balloonScaleIn;
	Vector3 balloonScaleOut;
	bool succeeded;
	float vR;
	float vRot;
	FakeCollider balloonCol;
	AudioObject aud;

	public override void OnStart ()
	{
		base.OnStart ();
		AudioController.Play ("PPG_SFX_DuplicationDog_EnterPowerUp");

		MissionMaster2.Call ("inHunnyPotter");

		MissionMaster2.Call ("startSpecial");
		vRot = vR = 0;

		myChar.maybeTooMuchCurrency = true;

		curNumStomp = 0;
		myChar.groundHeightMod = 70;
		myChar.col.radius = 80;
		myChar.col.offset = new Vector2 (0, -70);

		myChar.inNormalState = false;
		myChar.infiniteStomp = true;
		myChar.playAnim ("honey");
		// The "quitSpecial" tag lets OnFinish cancel this timer and lets OnUpdate lengthen it.
		pup.WaitToDo (Finish, GummyStats.dupliDogTime, "quitSpecial");
		myChar.vY = 30;
		myChar.stopVerticalFor (1);

		balloonFlated = Puppet.instantiate ("enemies/BalloonFlated").transform;
		balloon = balloonFlated.GetComponent<tk2dSprite> ();
		balloonScaleIn = new Vector3 (1.3f, 0.7f, 1);
		balloonScaleOut = new Vector3 (1, 1, 1);
		balloonFlated.parent = myChar.transform;
		succeeded = false;

		// Parented to the character, so the balloon keeps the anchor's offset while the character
		// moves.
		balloonFlated.localPosition = myChar.transform.Find ("AnchorBalloonFlated").transform.localPosition;

		// The tutorial popup is shown at most once: the saved flag is set at once, and the popup
		// opens after a delay of 15.
		if(!SaveObject.Get<Progress>().dupliDogsHit && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstDupliDogHit))
		{
			pup.WaitToDo(()=>
				{
					UI.GetPage("pop_tutoDupliDog").Show();
				},15);
			SaveObject.Get<Progress>().dupliDogsHit = true;
		}
		myChar.honeyHands.SetActive(true);

	}
		
	/// <summary>
	/// Once set, OnClick returns early and OnLand stops spawning clones, though landings still
	/// bounce.
	/// </summary>
	bool finished;
	void Finish ()
	{
		finished = true;
		myChar.FocusOnBurrito (1f, 0.2f);
		myChar.stomping = false;
		// QuitSpecial is delayed by 15 so the camera focus starts first.
		pup.WaitToDo (myChar.QuitSpecial, 15);
	}

	void OnGummyStompGoalEscaped()
	{
		myChar.stomping = false;
		myChar.QuitSpecial();
	}

	public override void OnClick ()
	{
		if(finished)return;

		bool wasStomping = myChar.stomping;
		base.OnClick ();
		// Only a click that starts a stomp (false before, true after) squashes the balloon, after
		// first clamping any elastic overshoot to width at least 1 and height at most 1.
		if(!wasStomping && myChar.stomping)
		{
			Vector3 sc = balloon.scale;
			sc.x = Mathf.Max(1,sc.x);
			sc.y = Mathf.Min(1,sc.y);
			balloon.scale = sc;
			pup.Tween ("punchJump", balloon.DOSpriteScale ( balloonScaleIn, 0.05f).SetEase (Ease.OutSine));
		}
	}

	public override void OnFinish ()
	{
		base.OnFinish ();
		GameMaster.caller.Call("outHunnyPotter");
		myChar.flashExplosion ();

		ParticleSystem small = Puppet.instantiate ("MainCharEffects/EnemyExplosionByCottonSplurt", myChar.transform.position + new Vector3 (0, 10, 20)).GetComponent<ParticleSystem> ();
		small.startColor = new Color (0.87f, 0, 1, 0.8f);
		small.transform.parent = myChar.transform.parent;
		myChar.midExplosion ();
		myChar.UnFocusOnBurrito (0.75f, 0.1f, 1.2f);
		myChar.stomping = false;
		MissionMaster2.Call ("outHunnyPotter");
		MissionMaster2.Call ("specialFinished");
		// Only the x offset is reset; y stays at the -70 set in OnStart.
		myChar.col.offset.x = 0;

		if(aud!=null)
		{
			aud.Stop();
			aud = null;
		}

		// forceBoost must be true here, because this class's receiveVerticalBoost drops unforced
		// boosts.
		receiveVerticalBoost (GummyStats.stickyBallVertical * 1.2f, Random.Range(34, 37), true, true);

		if (balloonFlated != null) {
			balloonFlated.GetComponent<Pooled> ().Pool ();
			balloonFlated = null;
		}

	

		GameHelper.instance.spawnParticles (myChar, "enemies/02_particles/HotPepperBalloonPart", 0f, 0f, -10, 10);
		GameMaster.caller.CancelListen ("GummyStompGoalEscaped", OnGummyStompGoalEscaped);
		// Stops the pending Finish timer so it cannot fire after the state has ended.
		pup.CancelWaitToDo ("quitSpecial");
		StopControlFor(3);

		pup.CancelWaitToDo ("putGroundHeightBack");
		pup.CancelWaitToDo ("decreasePriority");
		pup.CancelWaitToDo ("sound2");

		myChar.infiniteStomp = false;

		pup.CancelTween ("slipAnim");
		myChar.transform.rotation = new Quaternion ();

		myChar.maybeTooMuchCurrency = false;
		pup.WaitToDo( myChar.CheckIfFinishedOnDoor, 3);
		myChar.playAnim("att1");

		myChar.honeyHands.SetActive(false);
	}

	public override void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
	{
		// A boost of 5 or less is ignored unless forced; for example, 4 is dropped and 6 is
		// applied.
		if(horizontalBoost>5.0f || forceBoost)
		{
			base.receiveHorizontalBoost (horizontalBoost, strugglHelpPercent, forceBoost);
		}
	}

	public override void Success ()
	{
		base.Success ();
	}

	void sound2()
	{
		if(aud)aud.FadeOut (0.15f);
		aud.FadeIn (0.15f);
	}

	public override bool IsAnimOk (string anim)
	{
		return anim == "boot";
	}

	public override void BounceOnGround ()
	{
		AudioController.Play ("PPG_SFX_DuplicationDog_DuplicatedDog_Bouncing_02");

		// The rebound is computed from a random integer base between 18 and 21.
		myChar.vY = myChar.calcFinalRebound (Random.Range(18, 22), 0, false);
	}

	public override void receiveVerticalBoost (float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
	{
		if(forceBoost)
			base.receiveVerticalBoost (boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
	}

	public override void OnLandOnGummy (BasicEnemy enem)
	{
	}

	bool wasIn;

	public override void OnLand ()
	{
		myChar.StompCooldown (3);
		if (MainCharState.canControl && !midAnim)
		{
			// Bounces unless the character was stomping both on the last frame and now.
			if (!myChar.stomping || !myChar.wasStomping) {
				BounceOnGround ();
			}

			// wasIn makes this mission call happen only once per state instance, 20 after the
			// first landing.
			if(!wasIn)
			{
				wasIn = true;
				pup.WaitToDo (() => {
					MissionMaster2.Call ("inHunnyPotter2");
				}, 20);
			}

			base.OnLand ();

			myChar.StompExplosionMiniGame();
			// Snaps the balloon to the squashed (1.3, 0.7) shape, then tweens it elastically back
			// to (1, 1) over one second under the same "punchJump" tag as OnClick.
			balloon.scale = balloonScaleIn;
			pup.Tween ("punchJump", balloon.DOSpriteScale ( balloonScaleOut, 1f).SetEase (Ease.OutElastic).OnUpdate(BeSureItHasCorrectScale));

			//appel le clone
			if(!finished)
			{
				SpawnDupliDog();
				myChar.generalSpeed+=GummyStats.duplidogSpeedAdd;
			}
		}
	}

	void BeSureItHasCorrectScale()
	{
		// While falling, the elastic overshoot is cut; for example, (0.9, 1.1) becomes (1, 1).
		if(myChar.vY<0)
		{
			Vector3 sc = balloon.scale;
			sc.x = Mathf.Max(1,sc.x);
			sc.y = Mathf.Min(1,sc.y);
			balloon.scale = sc;
		}
	}

	void SpawnDupliDog()
	{
		MissionMaster2.Call ("duplicatedDog");
		// Each clone is placed between 10 and 11 units deeper on z than the character.
		Puppet.instantiate ("enemies/DupliDogDog", myChar.transform.position+new Vector3(0,0,10+UnityEngine.Random.Range(0,1.0f)));
	}

	public override void LandStomp ()
	{
		base.LandStomp ();
		GameMaster.caller.Call ("stompInput");
	}

	public override void OnUpdate ()
	{
		base.OnUpdate ();

		// Runs once per set flag: below y -250, with the goal not going away, it adds 30 to the
		// pending "quitSpecial" timer and refocuses.
		if(lastStomp && myChar.y < -250 && !EnemyStompGoal.goingAway)
		{
			((PuppetAction)pup.GetWaitToDo("quitSpecial")).time +=30;
			myChar.FocusOnBurrito(1.4f, 0.2f);
			GameMaster.caller.Call("lastStomp");
			lastStomp = false;
		}
	}

	internal void OnStomp ()
	{
		AudioController.Play ("PPG_SFX_DuplicationDog_Stomp_Starting");
	}

	public override void OnDoor ()
	{
		GameMaster.caller.Call("finishDogsNow");
		// The boost is forced, since unforced vertical boosts are dropped in this state.
		myChar.receiveVerticalBoost (GummyStats.hotPepperVertical*0.33f, Random.Range(22, 25), forceBoost: true);
		base.OnDoor ();
	}
}
