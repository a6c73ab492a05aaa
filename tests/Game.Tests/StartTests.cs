/*
 * Tests that drive the game from a device that never ran it through its splash, saves, store, ads
 * and analytics, stepping a simulated host until each expected stage comes, within a step budget.
 * LaunchTest's constructor clears player prefs, passes the store, PlayFab client and saved-game
 * client to Fresh, then calls Relaunch for the game's own statics. Because Relaunch leaves those
 * three services as they are, calling it again acts as a second launch on the same device, or,
 * after PlayerPrefs.DeleteAll, as a new device sharing the cloud. Each test ends by asserting the
 * host logged no errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using GooglePlayGames;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The game launched as the example launches it, from a device that never ran it.</summary>
public abstract class LaunchTest : EngineTest
{
	/// <summary>
	/// Set once, when the type is first used, with integer division: a 1081-wide screen gives x
	/// 540.
	/// </summary>
	static readonly Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);

	protected LaunchTest()
	{
		// With no prefs, the launch finds no save, as on a new device.
		PlayerPrefs.DeleteAll();
		// Only the constructor passes these services to Fresh, so what they hold (the cloud's save
		// included) outlives each Relaunch.
		foreach (Type type in new[] { typeof(UnityPurchasing), typeof(PlayFabClientAPI),
			typeof(PlayGamesPlatform).Assembly.GetType("GooglePlayGames.BasicApi.SavedGame.SavedGameClient") })
		{
			Fresh(type);
		}
		Relaunch();
	}

	/// <summary>The game's statics as a new process finds them; the services keep what they hold.</summary>
	protected static void Relaunch()
	{
		// Tweens are killed so none from a previous launch run against the new launch's objects.
		Host.Reset();
		DOTween.KillAll();
		Fresh(typeof(Kong));
		Fresh(typeof(Caller));
		// The private flag is cleared by reflection so that Master initializes again on the next
		// launch.
		typeof(Master).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		// Drops save listeners from the previous launch's objects.
		SaveObject.OnSave = null;
	}

	protected static void ToPromo()
	{
		Launch.Start();
		// Up to 1200 steps for the logo, bumper and video to pass.
		Assert.True(Host.StepUntil(() => Launch.SplashStage() == "promo", 60 * 20));
	}

	protected static void ToBlackPage()
	{
		// A test already at the promo (as after ToPromo) does not start the splash a second time.
		if (!Launch.splash)
		{
			ToPromo();
		}
		// The tap counts only once the promo waits for it; an earlier tap is ignored.
		Assert.True(Host.StepUntil(Launch.PromoWaitsForTap, 60));
		Host.Tap(center);
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("black"), 60));
	}

	protected static void Tap()
	{
		Host.Tap(center);
	}

	/// <summary>The prefab's collider, as the content would have it (a placeholder's has no size).</summary>
	protected static GameObject Collider(string path, float radius)
	{
		return Launch.Collider(path, radius);
	}

	/// <summary>
	/// The menu's play button: the run's scene as the host builds it, with the prefab content that
	/// the test gives; the hero, once there.
	/// </summary>
	protected static MainChar Play(Action prefabs = null)
	{
		var build = Host.sceneBuilder;
		// The host's builder runs first and the test's prefabs are added over it; the wrapper
		// stays set on the host after this call.
		Host.sceneBuilder = scene =>
		{
			build(scene);
			prefabs?.Invoke();
		};
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		return MainChar.instance;
	}

	/// <summary>The debrief's page holds the menus' game state, as its prefab has it.</summary>
	protected static void DebriefPage()
	{
		var state = UI.GetPage("debrief", true).gameObject.AddComponent<UIReactionGameState>();
		state.trigger = ReactionTrigger.ShowHide;
		state.state = GameState.Generic;
	}

	/// <summary>
	/// A run from the menu's play button, the debrief's page holding the menus' game state as its
	/// prefab has it: the hero launched collects that cash, then flies until the run ends into the
	/// debrief.
	/// </summary>
	protected static void RunToTheDebrief(float cash)
	{
		DebriefPage();
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		// Five steps let the run settle before the tap that launches the hero.
		Host.Step(5);
		Tap();
		MainChar.instance.onCurrencyAtChar(cash);
		// Up to 3600 steps for the run to end.
		Assert.True(Host.StepUntil(() => MainChar.instance.debriefing, 60 * 60));
	}

	/// <summary>The run brought to its first door, which the hero breaks through fast.</summary>
	protected static void ThroughTheFirstDoor(MainChar hero)
	{
		// The run is put 4000 short of Level1.dLvl1; each step forces speed 150 and vY 0 so the
		// hero reaches the door flying level.
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() =>
		{
			hero.generalSpeed = 150;
			hero.vY = 0;
			return LevelEventMonitor.numDoors == 1;
		}, 600));
	}

	protected static List<KeyValuePair<string, Dictionary<string, object>>> Events
	{
		// Analytics events as recorded, in order, name paired with its fields.
		get { return KongregateAPI.GetAPI().Analytics.events; }
	}
}

public class LaunchTests : LaunchTest
{
	[Fact]
	public void TheSplashRunsItsStagesAndOnlyATapOnceTheCloseButtonLandedStartsTheGame()
	{
		var stages = new List<string>();
		Launch.Start();
		Assert.True(Host.StepUntil(() =>
		{
			// A stage is added only when it changes, so each appears once, in order.
			if (stages.LastOrDefault() != Launch.SplashStage()) stages.Add(Launch.SplashStage());
			return Launch.SplashStage() == "promo";
		}, 60 * 20));
		Assert.Equal(new[] { "logo", "bumper", "video", "promo" }, stages);
		Tap();
		Assert.True(Host.StepUntil(Launch.PromoWaitsForTap, 60));
		// Sixty steps after an early tap the splash is still at the promo, with no FPI made.
		Host.Step(60);
		Assert.Equal("promo", Launch.SplashStage());
		Assert.True(FPI.inst == null);

		Tap();
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("black"), 60));
		Assert.Equal("ended", Launch.SplashStage());
		// A second initialize after the splash must not make a second UI or FPI.
		Master.MandatoryInitialize();
		Host.Step();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UI>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<FPI>());
		Assert.Same(FPI.inst, UI.FPI);
		Assert.True(SaveObject.isAvailable);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFirstLaunchMakesANewSaveAndTheNextLoadsIt()
	{
		ToBlackPage();
		// The first launch alone writes the save key.
		Assert.True(PlayerPrefs.HasKey("_save_"));
		SaveObject.Get<Progress>().golds = 777;
		SaveObject.Save();

		Relaunch();
		ToBlackPage();
		Assert.Equal(777, (long)SaveObject.Get<Progress>().golds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASaveGoesToTheCloudUnlessBehindItAndANewDeviceTakesItBack()
	{
		ToBlackPage();
		// earn2 orders the device's save against the cloud's: 400 here, 100 below.
		SaveObject.Get<KongStats>().earn2 = 400;
		SaveObject.Get<Progress>().golds = 55;
		SaveObject.Save();
		// Steps for the save to reach the cloud.
		Host.Step(3);

		Relaunch();
		// Prefs cleared after the relaunch act as a new device; the cloud's save is what it loads.
		PlayerPrefs.DeleteAll();
		ToBlackPage();
		Assert.Equal(55, (long)SaveObject.Get<Progress>().golds);

		// A save behind the cloud's stays on its device.
		SaveObject.Get<KongStats>().earn2 = 100;
		SaveObject.Get<Progress>().golds = 1;
		SaveObject.Save();
		Host.Step(3);
		Relaunch();
		PlayerPrefs.DeleteAll();
		ToBlackPage();
		// The second save (earn2 100, golds 1) ranked behind the cloud's 400, so the new device
		// still gets 55.
		Assert.Equal(55, (long)SaveObject.Get<Progress>().golds);
		Assert.Empty(Host.errors);
	}
}

public class StoreTests : LaunchTest
{
	[Fact]
	public void TheStoreLeavesThePlayerUnpaidAndTheItemLocked()
	{
		ToBlackPage();
		Kong.BuySomething("noad", null, "shop");
		Host.Step(3);
		Assert.False(SaveObject.Get<KongStats>().na);
		Assert.False(Kong.UserHasItem("noad"));
		// The offer's context is recorded with an underscore appended.
		Assert.Equal("shop_", Events.Last(e => e.Key == "StartPurchase").Value["context_of_offer"]);
		var finish = Events.Last(e => e.Key == "FinishPurchase").Value;
		Assert.Equal("FAIL", finish["result"]);
		Assert.Equal("PaymentDeclined", finish["fail_reason"]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ARewardedAdIsNeverAvailable_TheUIsFailureCallbackRuns_OrThePlayerIsTold()
	{
		ToBlackPage();
		int failed = 0;
		// Counts calls of the UI's failure callback; while one is set, no popup shows.
		FPI.inst.afterAdCallbackFailed = () => failed++;
		Kong.ShowRewardedAd("double_cash", "debrief");
		Host.Step();
		Assert.Equal(1, failed);
		Assert.DoesNotContain("pop_noAdavailable", Launch.PagesShown());

		FPI.inst.afterAdCallbackFailed = null;
		Kong.ShowRewardedAd("double_cash", "debrief");
		Host.Step();
		Assert.Equal(1, failed);
		Assert.Contains("pop_noAdavailable", Launch.PagesShown());
		Assert.Equal("ads unavailable", UI.Get<TextMeshPro>("pop_noAdavailable").text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APaidPurchaseDuringTheSplashIsGrantedAndSavedOnceTheGameIsUp()
	{
		ToPromo();
		Kong.BuySomething("pinatas2", null, "shop");
		// The purchase completes while the splash runs; nothing is granted until the game is up.
		Assert.True(UnityPurchasing.CompletePendingPurchase());
		Host.Step(3);
		Assert.Equal(0, (int)SaveObject.Get<KongStats>().pb);

		ToBlackPage();
		Assert.Equal(3, (int)SaveObject.Get<KongStats>().pb);
		Assert.Equal("SUCCESS", Events.Last(e => e.Key == "FinishPurchase").Value["result"]);
		// Resetting the host and reloading the save shows the grant and the purchase count were
		// saved.
		Host.Reset();
		SaveObject.Load("");
		Assert.Equal(3, (int)SaveObject.Get<KongStats>().pb);
		Assert.Equal(3, (int)SaveObject.Get<KongStats>().nSP);
		Assert.Empty(Host.errors);
	}
}

public class AnalyticsTests : LaunchTest
{
	[Fact]
	public void EventsCarryTheirFieldsAndOnceTheSaveIsUpThePlayersFigures()
	{
		ToBlackPage();
		var first = Events[0];
		Assert.Equal("loading_ends", first.Key);
		// The first event has exactly these three fields, compared in sorted order.
		Assert.Equal(new[] { "game_username", "load_time_ms", "loading_type" }, first.Value.Keys.OrderBy(k => k));
		Assert.Equal("splash_started", first.Value["loading_type"]);

		SaveObject.Get<Progress>().golds = 1200;
		SaveObject.Get<KongStats>().spent = 300;
		Kong.TrackEconomyTransactions("purchase", "glove", 0, -500, "shop");
		var e = Events.Last();
		Assert.Equal("economy_transactions", e.Key);
		Assert.Equal("purchase", e.Value["type"]);
		Assert.Equal("glove", e.Value["resources_summary"]);
		Assert.Equal("shop", e.Value["context_of_offer"]);
		// Amounts are recorded as longs; the hard change of 0 passed above leaves no field.
		Assert.Equal(-500L, e.Value["soft_currency_change"]);
		Assert.False(e.Value.ContainsKey("hard_currency_change"));
		// Balances are read from the save at the time of the event.
		Assert.Equal(1200L, e.Value["soft_currency_balance"]);
		Assert.Equal(300L, e.Value["soft_currency_spent"]);
		Assert.Empty(Host.errors);
	}
}
