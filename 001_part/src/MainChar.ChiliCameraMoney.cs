/*
 * Runs the chili-bomb rescue, revival after a fall, the end-of-run distance tally, preset camera
 * moves and coin and stomp payouts for the main character. UseChiliBomb fires the "useBomb" call
 * through BeginChili. EndChili applies the bomb: it uses a bomb, boosts speed and height, and
 * calls rekindle, which resets the death flags, re-registers per-frame updates and cancels the
 * pending end-of-run timers that CompileRun and CompileRunMaybe set up. Every camera preset
 * freezes the camera's follow target and hands an offset to repositionCam, which tweens
 * Cameraman.inst.wantedPosition under the key "repositionCam". receiveGolds scales cash and passes
 * it to spawnCurrency, which splits it into at most six tiered coin objects.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public partial class MainChar : BasicSimpleEntity
{
	/// <summary>
	/// The three ally spawners differ only in prefab path; each passes order to the prefab's
	/// CharForEnding.InstantiateMe.
	/// </summary>
	private void SpawnPolloAlly(int order)
	{
		Puppet.instantiate("MainCharEffects/polloForEnding").GetComponent<CharForEnding>().InstantiateMe(order);
	}

	private void SpawnBurritoAlly(int order)
	{
		Puppet.instantiate("MainCharEffects/burritoBisonForEnding").GetComponent<CharForEnding>().InstantiateMe(order);
	}

	private void SpawnPineappleAlly(int order)
	{
		Puppet.instantiate("MainCharEffects/pineappleForEnding").GetComponent<CharForEnding>().InstantiateMe(order);
	}

	private void UseChiliBomb(bool isDoorEntry = false)
	{
		// Nothing happens while BDLastDoorMojoMechAdded is set, including the popup hide and the
		// flags below.
		if (BDLastDoorMojoMechAdded)
		{
			return;
		}
		UI.GetPage("pop_youCanClick", true).Hide();
		// A count at or below zero is only clamped here and does not block the bomb; the decrement
		// happens in EndChili.
		if (SaveObject.Get<Progress>().chiliBomb <= 0)
		{
			SaveObject.Get<Progress>().chiliBomb = 0;
		}
		if (isDoorEntry)
		{
			this.usedChiliOnDoorEntry = true;
		}
		this.BeginChili();
		// Set even when BeginChili returned early because finished3 was set.
		this.alreadySavedByChili = true;
	}

	private void BeginChili()
	{
		if (this.finished3)
		{
			return;
		}
		GameMaster.caller.Call("useBomb");
	}

	/// <summary>
	/// Public entry that applies a chili bomb; onLastBoss2 suppresses the after-burn, the bomb
	/// decrement and the big explosion, and onLastBoss takes its own early path.
	/// </summary>
	public void EndChili()
	{
		this.savedByChili = true;
		if (!this.onLastBoss2)
		{
			this.activateBoucaneAfterBurn();
		}
		if (this.onLastBoss)
		{
			// During the last boss the bomb damages the boss instead of relaunching, and ends the
			// round without using a bomb or calling rekindle.
			LastBoss.instance.GetHurt(CharacterStats.chiliBoomHorizontal);
			LastBoss.instance.GetHurtByChili();
			this.savedByChili2 = false;
			// Health is read after the hit: 0 or less gives "lastBossKilled", anything above gives
			// "lastBoss".
			this.endOfRound("lastBoss" + ((SaveObject.Get<Progress>().lastBossHealth <= 0f) ? "Killed" : ""));
			this.ResumeSpeedUpdate();
			return;
		}
		// The last boss's KO sends the hero on without a bomb.
		if (!this.onLastBoss2)
		{
			SaveObject.Get<Progress>().chiliBomb--;
		}
		this.rekindle(false);
		if (this.finished)
		{
			this.generalSpeed = 80f;
			// After the ending starts, speed is a fixed 80 and the rebound point is the world x of
			// the viewport's right edge minus 40.
			this.willRebound = Cameraman.inst.cam.ViewportToWorldPoint(new Vector3(1f, 1f, 1f)).x - 40f;
		}
		else if (!this.inDoorMode)
		{
			this.generalSpeed = CharacterStats.chiliBoomHorizontal;
		}
		else
		{
			// Door mode gets three quarters of the horizontal boost.
			this.generalSpeed = CharacterStats.chiliBoomHorizontal * 0.75f;
		}
		// Only a character at or below -450 gets the full vertical boost; higher up it is halved.
		if (this.y <= -450f)
		{
			this.vY = CharacterStats.chiliBoomVertical;
		}
		else
		{
			this.vY = CharacterStats.chiliBoomVertical * 0.5f;
		}
		if (this.finished)
		{
			// During the ending, a fixed vertical speed of 30 overrides both cases above.
			this.vY = 30f;
		}
		this.EaseThroughCake();
		if (CakePartManager.currentManager != null)
		{
			CakePartManager.currentManager.touchChar = false;
			// Sections within the explosion radius of the current position are checked, which lets
			// the blast clear nearby cake.
			CakePartManager.currentManager.VerifyDistanceSections(this.transform.position, CharacterStats.chiliBoomExplosRadius, 1f);
		}
		if (this.finished)
		{
			this.currentState = new MainCharStateEnding();
		}
		if (!this.onLastBoss2)
		{
			this.bigExplosion();
		}
	}

	/// <summary>
	/// Starts cakeRemoveSlow at 0.5; cakeRemoveSlowUpdate takes 0.03 per tick, so it reaches zero
	/// on the 17th tick (0.02 after 16).
	/// </summary>
	public void EaseThroughCake()
	{
		this.cakeRemoveSlow = 0.5f;
		this.pup.SetUpdate(new Action(this.cakeRemoveSlowUpdate), "updateRemoveSlow");
	}

	private void cakeRemoveSlowUpdate()
	{
		// Clamps to zero and unregisters itself, so the decay stops on its own and can be
		// restarted by either EaseThroughCake method.
		this.cakeRemoveSlow -= 0.03f;
		if (this.cakeRemoveSlow <= 0f)
		{
			this.cakeRemoveSlow = 0f;
			this.pup.SetUpdate(null, "updateRemoveSlow");
		}
	}

	public void EaseThroughCake2(float removeSlow)
	{
		this.cakeRemoveSlow = removeSlow;
		this.pup.SetUpdate(new Action(this.cakeRemoveSlowUpdate), "updateRemoveSlow");
	}

	private void rekindle(bool onStomp = false)
	{
		// Inside a rift this does nothing, so the character stays dead.
		if (this.inRift)
		{
			return;
		}
		UI.GetPage("pop_youCanClick", true).Hide();
		MainChar.instance.GetComponent<Renderer>().enabled = true;
		if (!onStomp)
		{
			// Without a stomp, savedByChili stays true until a WaitToDo of 2 fires, and during
			// that time most centerBurrito presets do nothing.
			this.savedByChili = true;
			this.pup.WaitToDo(delegate
			{
				this.savedByChili = false;
			}, 2);
		}
		GameMaster.canControl = true;
		this.BeginStompControl();
		this.isDeadToMe = false;
		this.isDeadDefinitive = false;
		GameMaster.caller.Call("revive");
		// Drops the listener and safeguard timers that CompileRun and CompileRunMaybe set, so a
		// revived run is not closed by a leftover timer.
		this.pup.CancelListen("canFinish", new Action(this.CompileRunMaybe));
		this.pup.CancelWaitToDo("CompileRun");
		this.pup.CancelWaitToDo("CompileRun2");
		this.pup.CancelWaitToDo("CompileRun23");
		GameMaster.allPlaysPuppet.CancelWaitToDo("safeguard");
		GameMaster.allPlaysPuppet.CancelWaitToDo("safeguard2");
		this.pup.CancelWaitToDo("spacakestai");
		this.isDead = false;
		this.hurted = false;
		this.myColl.enabled = true;
		this.ChangeNormalStance();
		this.resumeVertical();
		// finished2 selects the alternate speed update.
		if (this.finished2)
		{
			this.pup.SetUpdate(new Action(this.speedUpdate2), "SpeedUpdate", UpdatePhase.Late);
		}
		else
		{
			this.pup.SetUpdate(new Action(this.speedUpdate), "SpeedUpdate", UpdatePhase.Late);
		}
		PuppetMaster.SetUpdate(null, "justToBeSure", GameState.Play, 0, UpdatePhase.Update);
		this.pup.SetUpdate(new Action(this.BaseUpdate), "baseUpdate", UpdatePhase.Late);
		this.pup.SetUpdate(null, "gravityUpdate");
		this.pup.SetUpdate(null, "patchMeUp");
		// A stomp revival frames the cake; otherwise the camera goes to its default unless
		// savedByChiliInEndGame is set.
		if (onStomp)
		{
			this.centerBurritoForCake(0.5f);
		}
		else if (!this.savedByChiliInEndGame)
		{
			this.repositionCam(this.defaultCamPos, 0.1f);
		}
		MissionMaster2.Call("launch");
		AudioController.UnpauseMusic(0f);
		PuppetMaster.GetStaticPuppet(GameState.Generic).SetUpdate(new Action(this.BeSureLa), "BeSure");
	}

	public void tryChili()
	{
		this.ResetCenterBurrito(2f, Ease.OutQuad);
		GameMaster.caller.Call("balayeuseCapote");
		// The second call comes 120 wait units after the first.
		this.pup.WaitToDo(delegate
		{
			GameMaster.caller.Call("balayeuseCapote2");
		}, 120);
		GameHelper.instance.GameEndCutsceneAfterChili();
	}

	/// <summary>
	/// Closes a run: fixes the final distance, records a best distance and schedules the debrief.
	/// </summary>
	private void CompileRun()
	{
		UI.GetPage("pop_youCanClick", true).Hide();
		// When finishing is not allowed yet, CompileRunMaybe is queued twice, on the "canFinish"
		// event and on a 300-unit safeguard timer.
		if (!GameHelper.instance.canFinish)
		{
			this.pup.Listen("canFinish", new Action(this.CompileRunMaybe));
			GameMaster.allPlaysPuppet.WaitToDo(new Action(this.CompileRunMaybe), 300, "safeguard");
			return;
		}
		// Marked before the debriefing guard, so later calls set it again but only the first shows
		// the debrief.
		this.isDeadDefinitive = true;
		if (this.debriefing)
		{
			return;
		}
		PuppetMaster.GetStaticPuppet(GameState.Generic).SetUpdate(null, "BeSure");
		this.debriefing = true;
		Debrief.inst.willShowBestDist = false;
		FPI.inst.previousGold = (long)SaveObject.Get<Progress>().golds;
		if (GameHelper.instance.riftLevel > 0)
		{
			GameHelper.instance.distance = Master.LongMin(GameHelper.instance.distance, FPI.inst.totalDistance);
			// Records compare in whole hundreds: cumulated 12000 plus run 450 gives (int)124.5 =
			// 124, and best 12399 gives 123, so 12450 is stored; a best of 12420 would also give
			// 124 and nothing would be stored.
			if ((int)((float)SaveObject.Get<Progress>().bestDistanceCumulated * 0.01f + GameHelper.instance.distance * 0.01f) > (int)((float)SaveObject.Get<Progress>().bestDistanceRift * 0.01f))
			{
				SaveObject.Get<Progress>().bestDistanceRift = GameHelper.instance.distance + (float)SaveObject.Get<Progress>().bestDistanceCumulated;
				this.ShowBestDistance();
			}
			GameHelper.instance.distanceTotal = GameHelper.instance.distance + (float)SaveObject.Get<Progress>().bestDistanceCumulated;
		}
		else
		{
			// Outside rifts the distance is capped at Level1.dLvl5 + 10000.
			GameHelper.instance.distance = Master.LongMin(GameHelper.instance.distance, Level1.dLvl5 + 10000);

			if ((int)(GameHelper.instance.distance * 0.01f) > (int)(SaveObject.Get<Progress>().bestDistance * 0.01f))
			{
				SaveObject.Get<Progress>().bestDistance = GameHelper.instance.distance;
				this.ShowBestDistance();
			}
			GameHelper.instance.distanceTotal = GameHelper.instance.distance;
		}
		if (GameMaster.playerStats.specialEvents.Contains(SpecialEvent.NewRift))
		{
			Debrief.inst.ShowDebrief();
		}
		else
		{
			// Debrief shows at once when a new rift was reached, otherwise through a 0-delay
			// WaitToDo keyed "DebriefShow".
			this.pup.WaitToDo(new Action(Debrief.inst.ShowDebrief), 0, "DebriefShow");
		}
		if (!GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame) && LastBoss.instance == null)
		{
			this.ZoomTo(1.3f, 2f);
		}
	}

	private void CompileRunMaybe()
	{
		this.isDeadToMe = false;
		// A still-dead character closes the run immediately when it cannot stomp in a door or is
		// in a rift; otherwise a second 300-unit safeguard forces it through CompileRunEnd.
		if ((!this.canStompInDoor || this.inRift) && this.isDead)
		{
			this.CompileRun();
			return;
		}
		GameMaster.allPlaysPuppet.WaitToDo(new Action(this.CompileRunEnd), 300, "safeguard2");
	}

	private void CompileRunEnd()
	{
		// stompInDoor is zeroed before the forced close; CompileRun can still defer again if
		// canFinish is false.
		this.stompInDoor = 0f;
		this.CompileRun();
	}

	private void ShowBestDistance()
	{
		// The debrief only flags a best distance when the stored bestDistance exceeds 500.
		if (SaveObject.Get<Progress>().bestDistance > 500L)
		{
			Debrief.inst.willShowBestDist = true;
		}
	}

	public void centerBurrito(float time = 2f)
	{
		if (this.savedByChili)
		{
			return;
		}
		// Each preset first freezes wantedPosition at the character's camera-relative spot,
		// keeping the current camera y, and then clears followX, so the tween starts from where
		// the camera is.
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = 225f;
		if (ScaleWithCamera.ratio < 1f)
		{
			// A ratio below 1 moves the target from x 225 to 300.
			camX += 75f;
		}
		this.repositionCam(new Vector2(camX, 150f), time);
	}

	public void centerBurrito3(float time = 2f)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = 450f;
		this.repositionCam(new Vector2(camX, this.defaultCamPos.y), time);
	}

	public void centerBurrito3New(float time = 2f)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			// This preset and the two after it drop both the frozen y and the target y (by 260,
			// 160 and 260), so the camera moves down.
			v.y = Cameraman.inst.wantedPosition.y - 260f;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = 350f;
		this.repositionCam(new Vector2(camX, this.defaultCamPos.y - 260f), time);
	}

	public void centerBurrito5New(float time = 2f)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y - 160f;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = 350f;
		this.repositionCam(new Vector2(camX, this.defaultCamPos.y - 160f), time);
	}

	public void centerBurrito4New(float time = 0.66f)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y - 260f;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = 75f;
		this.repositionCam(new Vector2(camX, this.defaultCamPos.y - 260f), time);
	}

	/// <summary>
	/// Unlike most presets, this one and centerBurritoForCake have no savedByChili guard.
	/// </summary>
	public void centerBurrito4(float time = 2f)
	{
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float camX = -100f;
		this.repositionCam(new Vector2(camX, this.defaultCamPos.y - 100f), time);
	}

	public void centerBurritoForCake(float time = 0.5f)
	{
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		float x = 300f;
		float y = 400f;
		this.repositionCam(new Vector2(x, y), time);
	}

	public void centerBurrito2(float time = 2f, Ease easeType = Ease.OutQuad)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		// followX is cleared only while the camera has a toFollow target.
		if (Cameraman.inst.toFollow)
		{
			Cameraman.inst.followX = null;
		}
		float x = 500f;
		float y = 400f;
		this.repositionCam(new Vector2(x, y), time, easeType);
	}

	public void centerBurrito22(float time = 2f, Ease easeType = Ease.OutQuad)
	{
		if (this.savedByChili)
		{
			return;
		}
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		if (Cameraman.inst.toFollow)
		{
			Cameraman.inst.followX = null;
		}
		float x = 500f;
		float y = 300f;
		this.repositionCam(new Vector2(x, y), time, easeType);
	}

	public void centerBurrito20(float time = 2f, Ease easeType = Ease.OutQuad)
	{
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		if (Cameraman.inst.toFollow)
		{
			Cameraman.inst.followX = null;
		}
		float x = 600f;
		float y = 300f;
		// Passes doAnyway, so this preset still moves the camera after finished2; 1.6 is the
		// overshoot.
		this.repositionCam(new Vector2(x, y), time, easeType, 1.6f, true);
	}

	public void ResetCenterBurrito(float time = 2f, Ease easeType = Ease.OutQuad)
	{
		if (Cameraman.inst.followX)
		{
			Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
			v.y = Cameraman.inst.wantedPosition.y;
			Cameraman.inst.wantedPosition = v;
		}
		Cameraman.inst.followX = null;
		this.repositionCam(this.defaultCamPos, time, easeType);
	}

	public void FocusOnBurritoTop(float time = 1f, float slowMoStr = 0.2f)
	{
		// The slow motion lasts (int)(17 * time) units, 17 for time 1; the zoom starts 3 wait
		// units later.
		this.SlowMoFade(slowMoStr, (int)(17f * time), 0.5f, 0.05f);
		this.pup.WaitToDo(delegate
		{
			this.ZoomTo(1.2f, time, 0.5f, Ease.OutQuart, -1f);
		}, 3);
		this.centerBurrito22(0.5f, Ease.OutQuad);
	}

	public void FocusOnBurrito(float time = 1f, float slowMoStr = 0.2f)
	{
		this.SlowMoFade(slowMoStr, (int)(17f * time), 0.5f, 0.05f);
		this.pup.WaitToDo(delegate
		{
			this.ZoomTo(1.3f, time, 0.5f, Ease.OutQuart, -1f);
		}, 3);
		this.centerBurrito2(0.5f, Ease.OutQuad);
	}

	public void FocusOnBoulder(float time = 1f, float slowMoStr = 0.2f)
	{
		// The boulder version doubles that, 35 units for time 1, and targets a fixed point high
		// above.
		this.SlowMoFade(slowMoStr, (int)(35f * time), 0.5f, 0.05f);
		this.pup.WaitToDo(delegate
		{
			this.ZoomTo(1.3f, time, 0.5f, Ease.OutQuart, 0f);
		}, 3);
		this.repositionCam(new Vector2(500f, 1100f), 1f);
	}

	public void FocusOnBurritoNoSlomo(float time = 1f)
	{
		// Skipped entirely while savedByChiliInEndGame is set.
		if (this.savedByChiliInEndGame)
		{
			return;
		}
		GameMaster.allPlaysPuppet.WaitToDo(delegate
		{
			this.ZoomTo2(1.2f, time, 0.5f, Ease.OutQuart, -1f);
		}, 3);
		this.centerBurrito20(time, Ease.OutQuad);
	}

	public void UnFocusOnBurrito(float amount = 1f, float time = 0.1f, float resetTime = 0f)
	{
		this.ZoomTo(amount, time, resetTime);
		this.ResetCenterBurrito(0.3f, Ease.OutQuad);
	}

	public void UnFocusOnBurrito2(float amount = 1f, float time = 0.1f, float resetTime = 0f)
	{
		this.ZoomTo(amount, time, resetTime);
		this.ResetCenterBurrito(0.66f, Ease.OutQuad);
	}

	public void repositionCam(Vector2 pos, float time, Ease easeType = Ease.OutQuad, float overshoot = 1.70158f, bool doAnyway = false)
	{
		// After finished2 the camera moves only for callers that pass doAnyway; 1.70158 is
		// DOTween's default Back overshoot.
		if (this.finished2 && !doAnyway)
		{
			return;
		}
		GameMaster.allPlaysPuppet.Tween("repositionCam", new Tween[]
		{
			DOTween.To(() => Cameraman.inst.wantedPosition, delegate(Vector2 wanted)
			{
				Cameraman.inst.wantedPosition = wanted;
			}, pos, time).SetEase(easeType, overshoot)
		});
	}

	private void grindOnFloor()
	{
		if (!this.inDoor2)
		{
			// Control stays on while inDoor2 is set.
			MainCharState.canControl = false;
		}
		this.generalSpeed = 0f;
		this.pup.SetUpdate(null, "mainUpdate");
	}

	internal void receiveStompBoost(float stompToGive, BasicEnemy enemy = null)
	{
		// Fractional stomp is cut to 0.75 in infinite stomp and 0.5 in honey pot, so 0.4 becomes
		// 0.2 in honey pot; amounts of 1 or more are never cut.
		if (stompToGive < 1f)
		{
			if (this.currentState is MainCharStateInfiniteStomp)
			{
				stompToGive *= 0.75f;
			}
			else if (this.currentState is MainCharStateHoneyPot)
			{
				stompToGive *= 0.5f;
			}
		}
		// The HUD gets the points before this call's addition.
		this.stompHud.val = this.stompPoints;
		if (stompToGive >= 1f)
		{
			// Negated here and again in spawnStompPuck, so the puck's giveStomp equals
			// stompToGive.
			this.spawnStompPuck(-stompToGive, enemy);
		}
		else
		{
			this.stompPoints += stompToGive;
		}
	}

	internal void receiveGolds(float cashToGive, Transform source = null, bool spreadWide = false, bool comesFromPowerup = false)
	{
		if (cashToGive == 0f)
		{
			return;
		}
		if (!comesFromPowerup)
		{
			// Speed bonus: 100 cash at speed 50 becomes 100 + 50 * 0.008 * 100 = 140; powerup cash
			// skips it.
			cashToGive += this.generalSpeed * 0.008f * cashToGive;
		}
		if (source == null)
		{
			source = this.trans;
		}
		if (this.currentState is MainCharStateInfiniteStomp || this.currentState is MainCharStateHoneyPot)
		{
			// Then 140 becomes 93.24 in infinite stomp or honey pot, and the int cast passes 93.
			cashToGive *= 0.666f;
		}
		this.spawnCurrency((int)cashToGive, source, true);
	}

	private void spawnStompPuck(float pts = 1f, BasicEnemy enemy = null)
	{
		Puppet.instantiate("MainCharEffects/stompPuckShow", ((enemy == null) ? base.transform.position : enemy.transform.position) + new Vector3(0f, 0f, -1f)).GetComponent<StompPuckShow>().giveStomp = -pts;
	}

	private void BoughtMultiplier()
	{
		GameMaster.multiplier = 4f;
	}

	private void ManageLaunchLimitation()
	{
		// With no launches left the multiplier drops to 1, and the glove recharge tutorial is
		// flagged under the three stated KongStats conditions.
		if (SaveObject.Get<KongStats>().NL <= 0)
		{
			SaveObject.Get<KongStats>().NL = 0;
			GameMaster.multiplier = 1f;
			if (!SaveObject.Get<KongStats>().NLF && !SaveObject.Get<KongStats>().bg && SaveObject.Get<KongStats>().firstCharge)
			{
				FPI.inst.firstGloveRechargeTuto = true;
			}
		}
		else
		{
			// The multiplier is at least 1.5; one launch is used and saved, and NLM resets to 1
			// once the count reaches zero.
			GameMaster.multiplier = Mathf.Max(1.5f, SaveObject.Get<KongStats>().NLM);
			KongStats kongStats = SaveObject.Get<KongStats>();
			ObscuredInt launchesLeft = kongStats.NL;
			kongStats.NL = launchesLeft - 1;
			if (kongStats.NL == 0)
			{
				SaveObject.Get<KongStats>().NLM = 1f;
			}
			SaveObject.Save();
		}
	}

	private void spawnCurrency(float pts, Transform source, bool spreadWide)
	{
		pts *= Master.basicIncomMultiplier;
		// Throttle: while a coin spawn happened within the last 2 wait units, later amounts go
		// straight to onCurrencyAtChar without spawning coins.
		if (this.maybeTooMuchCurrency)
		{
			if (this.lastSpawnedCurrency)
			{
				this.onCurrencyAtChar(pts);
				return;
			}
			this.lastSpawnedCurrency = true;
			this.pup.WaitToDo(delegate
			{
				this.lastSpawnedCurrency = false;
			}, 2);
		}
		int tier0 = (int)(FieldStats._groundGummyMoney[0] * 0.8f);
		int tier1 = (int)(FieldStats._groundGummyMoney[1] * 0.9f);
		int tier2 = (int)(FieldStats._groundGummyMoney[2] * 1.05f);
		int tier3 = (int)(FieldStats._groundGummyMoney[3] * 1.25f);
		int tier4 = (int)(FieldStats._groundGummyMoney[4] * 1.5f);
		int tier5 = (int)(FieldStats._groundGummyMoney[5] * 2f);
		int tier6 = (int)(FieldStats._groundGummyMoney[6] * 2.55f);
		int tier7 = (int)(FieldStats._groundGummyMoney[7] * 3.15f);
		int tier8 = (int)(FieldStats._groundGummyMoney[8] * 3.85f);
		int coinsLeft = 6;
		Currency currency = null;
		while (coinsLeft-- > 0)
		{
			bool lastCoin = false;
			GameObject coinObject = Puppet.instantiate("MainCharEffects/currency", source.position - new Vector3(0f, 0f, 10f), this.currencyStack);
			currency = coinObject.GetComponent<Currency>();
			// Greedy split: each coin takes the largest tier whose leftover exceeds a quarter of
			// the tier below. If tier0 were 8 and tier1 18, with higher tiers far above, 30 gives
			// 18 (12 left > 2), then 8, then a last coin of 4.
			if (pts - tier8 > tier7 * 0.25f)
			{
				currency.pts = tier8;
				pts -= tier8;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_008");
			}
			else if (pts - tier7 > tier6 * 0.25f)
			{
				currency.pts = tier7;
				pts -= tier7;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_007");
			}
			else if (pts - tier6 > tier5 * 0.25f)
			{
				currency.pts = tier6;
				pts -= tier6;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_006");
			}
			else if (pts - tier5 > tier4 * 0.25f)
			{
				currency.pts = tier5;
				pts -= tier5;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_005");
			}
			else if (pts - tier4 > tier3 * 0.25f)
			{
				currency.pts = tier4;
				pts -= tier4;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_004");
			}
			else if (pts - tier3 > tier2 * 0.25f)
			{
				currency.pts = tier3;
				pts -= tier3;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_003");
			}
			else if (pts - tier2 > tier1 * 0.25f)
			{
				currency.pts = tier2;
				pts -= tier2;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_002");
			}
			else if (pts - tier1 > tier0 * 0.25f)
			{
				currency.pts = tier1;
				pts -= tier1;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_001");
			}
			else if (pts >= tier0)
			{
				currency.pts = tier0;
				pts -= tier0;
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_000");
			}
			else
			{
				coinObject.GetComponent<tk2dSprite>().SetSprite("currency_000");
				// A remainder below tier0 goes on one last coin and ends the loop, so pts is zero
				// afterward.
				currency.pts = pts;
				pts = 0f;
				currency.init2();
				lastCoin = true;
			}
			currency.spreadWide = spreadWide;
			currency.init2();
			coinObject.transform.parent = GameHelper.instance.camera.transform;
			if (lastCoin)
			{
				break;
			}
		}
		// After six coins any remainder lands on the last coin, so the full amount is always paid.
		currency.pts += pts;
	}

	public void onCurrencyAtChar(float money)
	{
		// Negative amounts are ignored; others are truncated to long before being added to
		// killMoney and sent to the "money" mission.
		if (money < 0f)
		{
			return;
		}
		GameMaster.playerStats.killMoney += (long)money;
		MissionMaster2.Set("money", GameMaster.playerStats.killMoney);
	}

	internal void exitDoor(float slowDown, float money)
	{
		AudioController.Play("BB3_SFX_Crash_Through_Door_Impact_End");
		// At the story's end the HUD groups are hidden and EndingBeginning sets finished and the
		// ending state.
		if (GameHelper.instance.isEnding)
		{
			MissionMaster2.Call("reachStoryEnd");
			UI.HideGroup("hud");
			UI.HideGroup("distanceBarHud");
			UI.HideGroup("pauseHud");
			this.EndingBeginning();
		}
		this.inDoorMode = false;
		this.inDoor2 = false;
		this.attackedSomeone = false;
		// Outside rifts the camera resets, and after 5 wait units it zooms to regularZoom, or 1.01
		// during the ending.
		if (GameHelper.instance.riftLevel <= 0)
		{
			this.repositionCam(this.defaultCamPos, 1f);
			this.pup.WaitToDo(delegate
			{
				this.ZoomTo((!GameHelper.instance.isEnding) ? this.regularZoom : 1.01f, 0.35f);
			}, 5);
		}
		// Below -600 the break effect, gold, shake and rift exit are all skipped.
		if (this.y < -600f)
		{
			return;
		}
		this.SlowMoInstant(0.1f, 4, 0.1f);
		this.pup.WaitToDo(new Action(this.exitDoor2), 30);
		GameObject doorBreak;
		if (GameHelper.instance.riftLevel <= 0)
		{
			doorBreak = Puppet.instantiate("Doors/doorBreak");
		}
		else
		{
			doorBreak = Puppet.instantiate("Doors/doorBreak_Inf");
		}
		doorBreak.transform.position = base.transform.position;
		NormalParticleExplosion burst = doorBreak.GetComponent<NormalParticleExplosion>();
		// Debris flies with the current speed and a quarter of the vertical speed.
		burst.explosionXForce = this.generalSpeed;
		burst.explosionYForce = this.vY * 0.25f;
		burst.explode(base.transform.position);
		GameMaster.caller.Call("doorExplosion");
		Vector3 v = Cameraman.inst.positionFromCam(this.myTrans);
		v.y = Cameraman.inst.wantedPosition.y;
		Cameraman.inst.wantedPosition = v;
		// Door money counts as a powerup, so it gets no speed bonus.
		this.receiveGolds(money, null, false, true);
		GameHelper.instance.shaker.Shock(0.2f, new Vector2(70f, 0f), 20, 0.1f);
		this.currentState.StopControlFor(2);
		if (GameHelper.instance.riftLevel > 0)
		{
			this.EndRift();
		}
		this.hurted = false;
		this.rolling = false;
		this.playAnim("attackDoor", false);
		GameMaster.caller.Call("ThroughDoor");
		MissionMaster2.Call("doorExit");
		// New missions are announced only for steps below 5 beyond the saved lastStep, and only
		// when the saved rift is 0.
		if (GameHelper.instance.currentStep < 5 &&
				GameHelper.instance.currentStep > SaveObject.Get<Progress>().lastStep &&
				SaveObject.Get<Progress>().rift == 0)
		{
			SaveObject.Get<Progress>().lastStep = GameHelper.instance.currentStep;
			this.SpawnNotificationNewMissions();
		}
	}

	private void EndingBeginning()
	{
		// The speed floor is applied now and again through a limited update keyed "vX Steady".
		this.generalSpeed = Mathf.Max(FieldStats.speedNeededToGothroughLastDoor, this.generalSpeed);
		this.pup.SetLimitedUpdate(delegate
		{
			this.generalSpeed = Mathf.Max(FieldStats.speedNeededToGothroughLastDoor, this.generalSpeed);
		}, "vX Steady", 1);
		this.finished = true;
		this.currentState = new MainCharStateEnding();
	}

	/// <summary>
	/// Set by EndChili and rekindle; while true, most centerBurrito presets return without moving
	/// the camera.
	/// </summary>
	public bool savedByChili;

	/// <summary>Through the last door at the story's end: the ending is under way.</summary>
	public bool finished;

	/// <summary>
	/// Selects speedUpdate2 in rekindle and blocks repositionCam unless doAnyway is passed.
	/// </summary>
	public bool finished2;
}
