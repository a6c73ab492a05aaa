/*
 * Runs the final boss encounter. OnInstantiate caches three sets of character-variant children,
 * clamps the saved boss health, shows the lifebar and registers two puppet update slots.
 * updateToCenter recenters the character once the boss is within 2000 units. update keeps the boss
 * level with the character until its contact point reaches the character, and then StopMainChar
 * deals a hit and either stops the character or tweens its speed to zero. Health is stored in
 * Progress.lastBossHealth, so damage persists in the save. At zero, GetKilled shows the KO screen
 * and defers SendMainChar to launch the character past the boss.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class LastBoss : Base
{
	private float floatDiff;
	/// <summary>
	/// The angle on sinewave.
	/// </summary>
	private float phase;
	bool newRecording = false;
	int vY;
	///Where does the present MainChar position
	public Transform charPosTransform;

	/// <summary>
	/// Full health. It is the divisor for lifebar ratios and the cap applied to the saved health.
	/// </summary>
	public static float bossHealth = 1000;
	
	public static LastBoss instance;
	
	public MovieClip mc;
	private GameObject burritoGO;
	private GameObject pineappleGO;
	private GameObject polloGO;
	private GameObject beastGO;
	
	private GameObject beastGO2;
	private GameObject burritoGO2;
	private GameObject pineappleGO2;
	private GameObject polloGO2;
	
	private GameObject beastGO3;
	private GameObject burritoGO3;
	private GameObject pineappleGO3;
	private GameObject polloGO3;

	private AudioObject aud;

	private Vector3 positionToKeep;

	public bool killed = false;

	/// <summary>
	/// Tween that drives the character's generalSpeed to 0 over 1.3 seconds. Whether it is null
	/// decides which branch GetHurtByChili takes.
	/// </summary>
	DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> slowdown; 

	void OnInstantiate()
	{
		mc = GetComponentInChildren<MovieClip>();
		// The animation raises "askForStop", which is handled by OnAskForStop.
		mc.Listen("askForStop", OnAskForStop);

		// Three sets, each with a burrito, pollo, pineapple and beast child. StopMainChar shows
		// the child that matches the character's current form.
		burritoGO2 = mc.transform.Find("28_97").gameObject;
		polloGO2 = mc.transform.Find("27_96").gameObject;
		pineappleGO2 = mc.transform.Find("25_94").gameObject;
		beastGO2 = mc.transform.Find("26_95").gameObject;

		beastGO = mc.transform.Find("15_83").gameObject;
		burritoGO = mc.transform.Find("17_85").gameObject;
		polloGO = mc.transform.Find("16_84").gameObject;
		pineappleGO = mc.transform.Find("14_82").gameObject;
		
		beastGO3 = mc.transform.Find("21_90").gameObject;
		burritoGO3 = mc.transform.Find("23_92").gameObject;
		polloGO3 = mc.transform.Find("22_91").gameObject;
		pineappleGO3 = mc.transform.Find("20_89").gameObject;

		FPI.inst.ShowLastBossLifebar();

		// The saved health is clamped to full health. For example, a saved 1200 becomes 1000, and
		// the lifebar gets a ratio of 1.
		SaveObject.Get<Progress>().lastBossHealth = Mathf.Min(SaveObject.Get<Progress>().lastBossHealth, bossHealth);
		GameHelper.instance.UpdateLastBossHealth(SaveObject.Get<Progress>().lastBossHealth / bossHealth, true);

		UI.Get("bossName").GetComponent<I2.Loc.Localize>().SetTerm("op last boss title");
		
		MainChar.instance.centerBurrito3New();
		MainChar.instance.PrepForLastBossHit();

		instance = this;
		// StopMainChar later replaces the "update" slot with updateAfter, and updateToCenter
		// clears "update2" itself.
		pup.SetUpdate(update, "update");
		pup.SetUpdate(updateToCenter, "update2");
	}

	void OnAskForStop()
	{
		// When the character was saved by the chili, it is snapped onto the burrito child and the
		// clip stops. Otherwise the sizzle loop starts after a delay, and its handle is kept so
		// GetKilled can stop it.
		if (MainChar.instance.savedByChili2)
		{
			MainChar.instance.transform.position = burritoGO.transform.position;
			mc.Stop();
		}
		else
        {
			pup.WaitToDo(() =>
			{
				aud = AudioController.Play("BB3_SFX_Final_Boss_Cooking_loop");
			}, 20, "sizzle");

			MainChar.instance.centerBurrito3New();
		}
    }
	
	void updateToCenter()
    {
		// Runs once: it unregisters itself when it first passes.
		if (x <= MainChar.instance.x + 2000)
        {
			pup.SetUpdate(null, "update2");
			MainChar.instance.centerBurrito3New();
		}
    }

	void update()
	{
		Vector3 pos = transform.position;
		// Offsets by the local y of charPosTransform, so that contact point sits at the
		// character's height.
		pos.y = MainChar.instance.y - charPosTransform.localPosition.y;
		transform.position = pos;
		
		if (charPosTransform.position.x <= MainChar.instance.x)
		{
			StopMainChar();
		}
	}
	
	void StopMainChar()
	{
		beastGO2.SetActive(MainChar.instance.isBeast);
		beastGO.SetActive(MainChar.instance.isBeast);
		// A burrito child shows only when none of the pollo, pineapple or beast flags is set. The
		// other children follow their own flag.
		burritoGO.SetActive(!MainChar.instance.isPollo && !MainChar.instance.isPineapple && !MainChar.instance.isBeast);
		polloGO.SetActive(MainChar.instance.isPollo);
		pineappleGO.SetActive(MainChar.instance.isPineapple);
		
		burritoGO2.SetActive(!MainChar.instance.isPollo && !MainChar.instance.isPineapple && !MainChar.instance.isBeast);
		polloGO2.SetActive(MainChar.instance.isPollo);
		pineappleGO2.SetActive(MainChar.instance.isPineapple);

		beastGO3.SetActive(MainChar.instance.isBeast);
		burritoGO3.SetActive(!MainChar.instance.isPollo && !MainChar.instance.isPineapple && !MainChar.instance.isBeast);
		polloGO3.SetActive(MainChar.instance.isPollo);
		pineappleGO3.SetActive(MainChar.instance.isPineapple);

		// Damage grows with the current speed: at speed 30 the hit costs 80. GetHurt can set
		// killed, so it must run before the killed check below.
		GetHurt(GameHelper.instance.generalSpeed);
		
		MainChar.instance.StoppedByLastBoss(this, SaveObject.Get<Progress>().lastBossHealth <= 0);
		MainChar.instance.GetComponent<Renderer>().enabled = false;
		
		enabled = false;
		
		pup.SetUpdate(updateAfter, "update");

		GameHelper.instance.shaker.Shock(0.2f, new Vector2(100, 0), 20, 0.1f);

		MainChar.instance.transform.position = charPosTransform.position;

		// Captured so UpdateMyPlace can pin the boss in place on each step of the slowdown tween.
		positionToKeep = transform.position;

		if (killed)
        {
			MainChar.instance.generalSpeed = 0;
		}
        else
        {
			MainChar.instance.centerBurrito3New();
			slowdown = DOTween.To(() => MainChar.instance.generalSpeed, (x) => MainChar.instance.generalSpeed = x, 0, 1.3f).OnUpdate(UpdateMyPlace).OnComplete(MainChar.instance.NoSpeedUpdateYet);
		}
	}
	void UpdateMyPlace()
	{
		transform.position = positionToKeep;
	}
	
	void updateAfter()
	{
		// phase rises by 0.08 per call. Max keeps a negative phase at a sine of zero.
		floatDiff = Mathf.Sin(Mathf.Max(phase, 0)) * 40;
		phase += 0.08f;
		
		Vector3 theAssImFuckingWith = transform.position;
		
		transform.position = theAssImFuckingWith;
	}
	
	public void GetHurt(float extraDamage)
	{
		// Each hit costs 50 plus extraDamage; at 0 or below the boss dies.
		SaveObject.Get<Progress>().lastBossHealth -= 50f + extraDamage;
		// The lifebar gets the remaining fraction. Example: 450 left gives 0.45.
		GameHelper.instance.UpdateLastBossHealth(SaveObject.Get<Progress>().lastBossHealth / bossHealth);
		if (SaveObject.Get<Progress>().lastBossHealth <= 0)
		{
			GetKilled();
		}
		else
		{
			AudioController.Play("BB3_SFX_Final_Boss_Impact");
			// On a hit that is not lethal, the clip is stopped and the "kickback" label is
			// replayed.
			mc.clip.stop();
			mc.gotoAndPlay("kickback", false);
			mc.Play();
			MainChar.instance.Ugh();
			GameHelper.instance.UpdateMyHealth(0);
		}
	}
	
	private void GetKilled()
	{
		AudioController.Play("PPG_SFX_Mojo_Jojo_Defeated");
		// aud stays null if the sizzle loop never started.
		if (aud != null)
        {
			aud.Stop();
		}
		// Cancels the character's pending "CompileRun" action.
		MainChar.instance.GetComponent<Puppet>().CancelWaitToDo("CompileRun");
		
		mc.gotoAndPlay("hit", false);

		killed = true;
		koScreen.inst.Show();

		MainChar.instance.GetComponent<Renderer>().enabled = true;
		MainChar.instance.PrepForLastBossHit();
		MainChar.instance.centerBurrito5New();

		MainChar.instance.SlowMoInstant(0.05f);
		
		// SendMainChar is deferred through the boss's own puppet.
		pup.WaitToDo(SendMainChar);
	}
	
	void SendMainChar()
	{
		MainChar.instance.NoSpeedUpdateYet();
		MainChar.instance.transform.position = charPosTransform.position + new Vector3(220, 0, 0);
		// onLastBoss2 is true only for the duration of the EndChili call.
		MainChar.instance.onLastBoss = false;
		MainChar.instance.onLastBoss2 = true;
		
		MainChar.instance.EndChili();
		
		MainChar.instance.onLastBoss2 = false;

		// The boss lifebar page hides after a delay, whatever the game state.
		PuppetMaster.WaitToDo(() => UI.GetPage("bossHealth").Hide(), 10, null, GameState.None);

		pup.SetUpdate(null, "displayUpdate");
		
		mc.clip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Once);
		
		Puppet.instantiate("MainCharEffects/Balayeuse", transform.Find("balayeuse").position + new Vector3(250, -20));
		
		MainChar.instance.PrepForLastBossHit();
		MainChar.instance.centerBurrito5New();
		
		// The launch speed and upward velocity are applied by a zero-delay action queued for the
		// Play state.
		PuppetMaster.WaitToDo(() =>
		{
			MainChar.instance.generalSpeed = 100;
			MainChar.instance.vY = 30;
			MainChar.instance.PrepForLastBossHit();
		}, 0, null, GameState.Play);
	}

	void UpdateMyPlaceFallBehind()
	{
		// Each call moves the kept x left by 20 times the timeScale, and the boss is pooled at x
		// 500 or below. Example: starting from 900 at timeScale 1, it is pooled on the 20th call.
		transform.position = positionToKeep;
		positionToKeep.x -= 20 * MainChar.instance.time.timeScale;
		if (positionToKeep.x <= 500)
        {
			pup.Pool();
		}
	}

	internal void GetHurtByChili()
	{
		// savedByChili2 is reset later, in the Late phase, rather than immediately.
		pup.WaitToDo(() => MainChar.instance.savedByChili2 = false, 10, null, UpdatePhase.Late);
		MainChar.instance.bigExplosion();

		// After the kill, the explosion still plays but the speed is left alone.
		if (killed)
        {
			return;
		}
		
		// Kill does not null the field, so every later chili hit also takes this branch.
		if (slowdown != null)
        {
			slowdown.Kill();
		}
		else
        {
			MainChar.instance.generalSpeed = 100;
			slowdown = DOTween.To(() => MainChar.instance.generalSpeed, (x) => MainChar.instance.generalSpeed = x, 0, 1.3f).OnUpdate(UpdateMyPlace).OnComplete(MainChar.instance.NoSpeedUpdateYet);
		}
	}
}
