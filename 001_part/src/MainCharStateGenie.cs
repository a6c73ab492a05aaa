/*
 * Runs a genie flight special state. On entry it deals three GenieCard objects whose values at
 * each symbol position form a permutation of 0 to 2. It also launches the character upward and
 * schedules control registration after 10 and a forced Finish after 300. Holding the mouse raises
 * vY gradually, while a press made when vY is below 2 starts an 8-step downward burst. OnUpdate
 * damps vY and tilts the character to match its climb. Landing, a police gummy or the timer all
 * reach QuitSpecial through Finish. OnFinish cancels the pending named waits, restores zoom and
 * camera, and pools the emitter.
 */
using DG.Tweening;
using UnityEngine;

public class MainCharStateGenie : MainCharState
{
	private bool finished;

	private bool succeeded;

	private bool fallToFinish;

	private bool startUpDownAnim;

	private float currY;

	private Transform nyan;

	private AudioObject nyanMusic;

	private bool burst;

	private ParticleSystem keyWizardParticles;

	private GameObject keyWizardGO;

	private Transform AnchorParticlesWizard;

	public override void OnStart()
	{
		// The save flag is set at once, so the tutorial popup is scheduled only on the first genie
		// run.
		if (!SaveObject.Get<Progress>().gumblerDone)
		{
			SaveObject.Get<Progress>().gumblerDone = true;
			MainCharState.pup.WaitToDo(delegate
			{
				UI.GetPage("pop_tutoGumbler", true).Show();
			}, 10, null, UpdatePhase.Late);
		}
		MainCharState.myChar.ZoomTo(0.8f, 0.33f);
		AudioController.Play("BB3_SFX_HoneyPot_Activate");
		AudioController.Play("BB3_SFX_Wizard_Activate");
		System.Collections.Generic.List<int> thirdSymbols = new System.Collections.Generic.List<int>
		{
			0,
			1,
			2
		};
		// thirdPick may never be 0, and each later pick must differ from the one before it, so the
		// first card's triple of values is never (0, 0, 0) with a repeat in a row.
		int thirdPick = Random.Range(0, thirdSymbols.Count);
		while (thirdPick == 0)
		{
			thirdPick = Random.Range(0, thirdSymbols.Count);
		}
		System.Collections.Generic.List<int> secondSymbols = new System.Collections.Generic.List<int>
		{
			0,
			1,
			2
		};
		int secondPick = Random.Range(0, secondSymbols.Count);
		// Each loop redraws until its pick differs from the previous one. For example, thirdPick 2
		// forces secondPick to 0 or 1, and firstPick then avoids that value.
		while (secondPick == thirdPick)
		{
			secondPick = Random.Range(0, secondSymbols.Count);
		}
		System.Collections.Generic.List<int> firstSymbols = new System.Collections.Generic.List<int>
		{
			0,
			1,
			2
		};
		int firstPick = Random.Range(0, firstSymbols.Count);
		while (firstPick == secondPick)
		{
			firstPick = Random.Range(0, firstSymbols.Count);
		}
		// The first card uses firstSymbols, secondSymbols and thirdSymbols in reverse order of how
		// their indices were chosen; removing the used entries afterwards makes each list give
		// every value 0 to 2 once across the three cards.
		Puppet.instantiate("enemies/GenieCard", MainCharState.myChar.transform.position).GetComponent<GenieCard>().Begin(0, firstSymbols[firstPick], secondSymbols[secondPick], thirdSymbols[thirdPick]);
		firstSymbols.RemoveAt(firstPick);
		firstPick = Random.Range(0, firstSymbols.Count);
		secondSymbols.RemoveAt(secondPick);
		secondPick = Random.Range(0, secondSymbols.Count);
		thirdSymbols.RemoveAt(thirdPick);
		thirdPick = Random.Range(0, thirdSymbols.Count);
		Puppet.instantiate("enemies/GenieCard", MainCharState.myChar.transform.position).GetComponent<GenieCard>().Begin(1, firstSymbols[firstPick], secondSymbols[secondPick], thirdSymbols[thirdPick]);
		firstSymbols.RemoveAt(firstPick);
		secondSymbols.RemoveAt(secondPick);
		thirdSymbols.RemoveAt(thirdPick);
		// With one entry left in each list, the third card takes index 0 from each.
		Puppet.instantiate("enemies/GenieCard", MainCharState.myChar.transform.position).GetComponent<GenieCard>().Begin(2, firstSymbols[0], secondSymbols[0], thirdSymbols[0]);
		// Clicks are unregistered here and restored by RegisterControls after 10, under the name
		// "registerControls", which OnFinish cancels if the state ends first.
		MainCharState.pup.UnRegisterControl("click");
		MainCharState.pup.WaitToDo(new System.Action(this.RegisterControls), 10, "registerControls", UpdatePhase.Late);
		MainCharState.myChar.vY = 50f;
		MainCharState.myChar.inNormalState = false;
		// This is the time limit: Finish runs after 300 unless OnFinish cancels "finishState".
		MainCharState.pup.WaitToDo(new System.Action(this.Finish), 300, "finishState", UpdatePhase.Late);
		MainCharState.myChar.repositionCam(new Vector2(MainCharState.myChar.defaultCamPos.x, 350f), 0.1f);
		MainCharState.myChar.playAnim("gumblerFly", true);
		MainCharState.pup.WaitToDo(delegate
		{
			this.priority = 1;
		}, 1, null, UpdatePhase.Late);
		MainCharState.pup.WaitToDo(delegate
		{
			AudioController.Play("PercussionStinger_1");
		}, 30, null, UpdatePhase.Late);
		this.AnchorParticlesWizard = MainCharState.myChar.transform.Find("AnchorParticlesWizard").transform;
		this.keyWizardGO = Puppet.instantiate("enemies/99_misc/sparkleWizardParticler");
		this.keyWizardGO.transform.parent = this.AnchorParticlesWizard;
		this.keyWizardGO.transform.localPosition = Vector3.zero;
		this.keyWizardGO.transform.localRotation = default(Quaternion);
		this.keyWizardGO.SetActive(true);
		this.keyWizardParticles = this.keyWizardGO.GetComponent<ParticleSystem>();
		this.keyWizardParticles.Play();
		GameHelper.instance.spawnParticles(MainCharState.myChar, "enemies/02_particles/GeniePart", 0f, 0f, 0f, 12f, false);
		MainCharState.pup.WaitToDo(delegate
		{
			Puppet.instantiate("enemies/02_particles/GeniePartGummy", MainCharState.myChar.transform.position).GetComponent<EnemyVictim>().Start2(false);
		}, 2, null, UpdatePhase.Late);
		base.OnStart();
	}

	private void RegisterControls()
	{
		// GoUp is bound under "click", the name OnStart unregistered. ClickDown is bound under
		// "clickDown", the name OnFinish unregisters.
		MainCharState.pup.RegisterControl(InputPhase.Button, ControllerButton.MOUSE, new System.Action(this.GoUp), "click", 30, 15);
		MainCharState.pup.RegisterControl(InputPhase.ButtonDown, ControllerButton.MOUSE, new System.Action(this.ClickDown), "clickDown", 30, 15);
	}

	private void GoUp()
	{
		// Each call adds 4 times the time scale. It is skipped during a burst, so holding the
		// button cannot counter the dive, and it is skipped above y 3000.
		if (MainCharState.canControl && !this.burst && MainCharState.myChar.y < 3000f)
		{
			MainCharState.myChar.vY += 4f * MainCharState.myChar.time.timeScale;
		}
	}

	private void GoDownBurst()
	{
		if (MainCharState.canControl && MainCharState.myChar.y < 3000f)
		{
			MainCharState.myChar.vY -= 4f * MainCharState.myChar.time.timeScale;
		}
	}

	private void ClickDown()
	{
		// A burst starts only when vY is below 2. GoDownBurst then runs for 8 limited updates
		// while burst blocks GoUp for the same span. At time scale 1 this removes up to 32 from vY
		// before damping.
		if (MainCharState.canControl && MainCharState.myChar.vY < 2f)
		{
			this.burst = true;
			MainCharState.pup.SetLimitedUpdate(new System.Action(this.GoDownBurst), "GoingDownBurst", 8);
			MainCharState.pup.WaitToDo(delegate
			{
				this.burst = false;
			}, 8, "UnBurst", UpdatePhase.Late);
		}
	}

	public void Finish()
	{
		MainCharState.myChar.QuitSpecial();
	}

	public override void OnLand()
	{
		this.BounceOnGround();
	}

	public override void BounceOnGround()
	{
		MainCharState.myChar.midExplosion();
		// forceBoost true lets these boosts past this state's receiveVerticalBoost override.
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.66f, Random.Range(22, 26), false, true);
		MainCharState.myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.33f, 0.5f, true);
		GameMaster.caller.Call("ClearFlappyGame");
		// Touching ground ends the flight instead of bouncing on.
		this.Finish();
	}

	public override void OnClick()
	{
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// The damping is scaled by time: time scale 1 multiplies vY by 0.97, 0.5 by 0.985, and 0
		// leaves it unchanged.
		MainCharState.myChar.vY *= Mathf.Lerp(1f, 0.97f, MainCharState.myChar.time.timeScale);
		// The character tilts by atan2(vY, 150) in degrees. vY 150 gives 45 degrees, vY 0 leaves
		// it level, and negative vY tilts it down.
		Quaternion rotation = Quaternion.AngleAxis(Mathf.Atan2(MainCharState.myChar.vY, 150f) * 57.29578f, Vector3.forward);
		MainCharState.myChar.transform.rotation = rotation;
	}

	public override void receiveVerticalBoost(float boost, float minBounce = 18f, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0f)
	{
		if (forceBoost)
		{
			base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
		}
	}

	public override void OnLandOnGummy(BasicEnemy enem)
	{
		// Only police gummies end the flight; all other gummies are ignored.
		if (enem.specialEffect == SpecialEnemyType.police)
		{
			this.OnLand();
			base.OnLandOnGummy(enem);
		}
	}

	public override void OnFinish()
	{
		MainCharState.myChar.ZoomTo(1f, 0.22f);
		MainCharState.pup.UnRegisterControl("clickDown");
		// Cancelling these named waits keeps a pending Finish or control registration from firing
		// after the state has ended.
		MainCharState.pup.CancelWaitToDo("finishState");
		MainCharState.pup.CancelWaitToDo("registerControls");
		MainCharState.myChar.repositionCam(MainCharState.myChar.defaultCamPos, 0.1f);
		// The exit speed is vY plus 30, held between 40 and 60. So vY -20 becomes 40, 25 becomes
		// 55, and 40 becomes 60.
		MainCharState.myChar.vY = Mathf.Min(Mathf.Max(MainCharState.myChar.vY + 30f, 40f), 60f);
		GameHelper.instance.shaker.Shock(0.3f, new Vector2(100f, 100f), 16, 0.1f);
		// Control stays off for 6 after leaving the state.
		MainCharState.canControl = false;
		MainCharState.pup.WaitToDo(delegate
		{
			MainCharState.canControl = true;
		}, 6, null, UpdatePhase.Late);
		this.keyWizardParticles.Stop();
		this.keyWizardGO.SetActive(false);
		this.keyWizardGO.GetComponent<Puppet>().Pool();
		GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/GenieHand", 0f, 0f, -5f, 15f, false);
		GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/GeniePartHat", 0f, 0f, -5f, 15f, false);
	}

	public override void OnDoor()
	{
		base.OnDoor();
	}

	public override bool IsAnimOk(string anim)
	{
		return anim.Contains("gumbler");
	}

	private int timeNyan = 210;
}
