using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>A signed-in player's platform that keeps every report it is handed.</summary>
class ReportsDouble : ISocialPlatform, ILocalUser
{
	public readonly List<KeyValuePair<string, double>> reports = new List<KeyValuePair<string, double>>();
	public ILocalUser localUser { get { return this; } }
	public bool authenticated { get { return true; } }
	public void Authenticate(Action<bool> callback) { callback(true); }
	public void ReportProgress(string id, double progress, Action<bool> callback) { reports.Add(new KeyValuePair<string, double>(id, progress)); callback(true); }
	public void LoadAchievements(Action<IAchievement[]> callback) { }
}

public class MissionTests : LaunchTest
{
	static T Get<T>(string id) where T : Mission2 { return (T)MissionMaster2.Get(id); }

	/// <summary>The game up on a new save, its achievements' queue as a new process finds it.</summary>
	static void Up()
	{
		typeof(FPM).GetField("coolingDownAchievement", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		((System.Collections.IList)typeof(FPM).GetField("achievementSubmissionsL", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		ToBlackPage();
	}

	/// <summary>A save that holds this mission in slot 0, as the game loads it.</summary>
	static void Slot0(string id)
	{
		SaveObject.Get<MissionSave>().activeMissions.Add(new Mission2Data { id = id, slot = 0 });
		SaveObject.Refresh();
	}

	[Fact]
	public void TheGamesCallsMoveTheMissionsOnAndTheSaveKeepsThem()
	{
		Up();
		Assert.Equal(new[] { "initialMission1", "initialMission2", "initialMission3" }, Enumerable.Range(0, 3).Select(i => MissionPicker2.GetSlot(i).mission.id));

		MissionMaster2.Call("inPuncheus");
		// Jelly rogers count only during a stomp.
		MissionMaster2.Increment("jellyRogerKilled", 4);
		MissionMaster2.Call("startStomp");
		MissionMaster2.Increment("jellyRogerKilled", 4);
		Assert.Equal(4, MissionMaster2.Get("initialMission1").progress);
		MissionMaster2.Call("jellyRogerFlyingKilled");
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("initialMission1").state);
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("initialMission2").state);
		Assert.Equal(2, MissionMaster2.Get("achiev_15_title").progress);
		SaveObject.Save();

		Relaunch();
		Up();
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("initialMission1").state);
		Assert.Equal(Mission2State.accomplished, MissionPicker2.GetSlot(1).mission.state);
		Assert.Equal(Mission2State.inProgress, MissionPicker2.GetSlot(2).mission.state);
		Assert.Equal(2, MissionMaster2.Get("achiev_15_title").progress);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ANewGameTakesTheNewGamesMissionsNotTheTutorials()
	{
		Up();
		// The time travel's page holds its heart and clip, as its art has it.
		Transform cutscene = UI.GetPage("TimeTravelCutscene", true).transform;
		cutscene.Find("heart").GetComponent<HeartTextureQuad>();
		cutscene.Find("heartClip").GetComponent<MovieClip>();
		cutscene.Find("heartClip/light").GetComponent<tk2dSprite>();
		FPI.inst.ConfirmNewGame(null);
		Assert.Equal(new[] { 0, 0, 0 }, Enumerable.Range(0, 3).Select(i => MissionPicker2.GetSlot(i).mission.level));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ATimedMissionCountsOnlyInsideItsTimeLimit()
	{
		Up();
		Slot0("timeTrial0");
		TimedMission2 trial = Get<TimedMission2>("timeTrial0");
		MissionMaster2.Call("launch");
		Host.Step(2);
		MissionMaster2.Increment("distanceCovered", 6000);
		// The limit is nearly spent.
		trial.currentTime = 0.001f;
		Thread.Sleep(20);
		Host.Step(2);
		MissionMaster2.Increment("distanceCovered", 9000);
		Assert.Equal(6000, trial.progress);

		// The run ends, the next starts with the whole limit.
		MissionMaster2.Call("runEndResetTrigger");
		MissionMaster2.Call("launch");
		Host.Step(2);
		MissionMaster2.Increment("distanceCovered", 12750);
		Assert.Equal(Mission2State.accomplished, trial.state);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AMultipleGoalsMissionIsDoneOnlyOnceEveryGoalIsMet()
	{
		Up();
		Slot0("robber2");
		MissionMaster2.Call("robbearGroundKilled");
		MissionMaster2.Call("robbearGroundKilled");
		Assert.Equal(Mission2State.inProgress, MissionMaster2.Get("robber2").state);
		MissionMaster2.Call("robbearFlyingKilled");
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("robber2").state);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFinishedAchievementIsSubmittedOnce()
	{
		Up();
		var platform = new ReportsDouble();
		Social.Active = platform;
		// Reports go out in the menus.
		PuppetMaster.gameState = GameState.Generic;
		Func<string, double[]> reports = id => platform.reports.Where(r => r.Key == id).Select(r => r.Value).ToArray();
		try
		{
			MissionMaster2.Call("numLaunchador");
			Assert.True(Host.StepUntil(() => reports("PLAY_GAMES_ACHIEVEMENT_ID_02").Length > 0, 300));
			MissionMaster2.Call("numLaunchador");
			Assert.True(Host.StepUntil(() => reports("PLAY_GAMES_ACHIEVEMENT_ID_03").Contains(100.0), 300));
		}
		finally
		{
			Social.Active = null;
		}
		Assert.Equal(new[] { 100.0 }, reports("PLAY_GAMES_ACHIEVEMENT_ID_02"));
		Assert.Contains("achiev_02_title", SaveObject.Get<MissionSave>().finishedIds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SignedInAtTheLaunchTheAchievementsProgressReachesThePlatformOnce()
	{
		// The platform the game signs in to as it launches; reports go out in the menus.
		Up();
		PuppetMaster.gameState = GameState.Generic;
		IAchievement[] held = null;
		Assert.True(Host.StepUntil(() =>
		{
			Social.LoadAchievements(loaded => held = loaded);
			return held != null && held.Length == 18;
		}, 70 * 20));
		Host.Step(100);
		Assert.Empty((System.Collections.IList)typeof(FPM).GetField("achievementSubmissionsL", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABoostedLaunchPaysTheMultiplierCardAndSpendsOneBoostedLaunch()
	{
		ToBlackPage();
		SaveObject.Get<KongStats>().NL = 2;
		SaveObject.Get<KongStats>().NLM = 3f;
		long golds = (long)SaveObject.Get<Progress>().golds;
		DebriefPage();
		MainChar hero = Play();
		Host.Step(5);
		Tap();
		Assert.True(Host.StepUntil(() => hero.generalSpeed > 0f, 120));
		// The first game's launch locates the Time Dasher.
		Assert.Contains(SpecialEvent.TimeDasherLocated, GameMaster.playerStats.specialEvents);
		Assert.True(SaveObject.Get<Progress>().timeDasherLocated);
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("debriefButtons"), 60 * 60));
		Assert.Equal(golds + 3 * GameMaster.playerStats.killMoney, (long)SaveObject.Get<Progress>().golds);
		Assert.Equal(1, (int)SaveObject.Get<KongStats>().NL);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSpeedometerShowsTheHerosSpeedInARun()
	{
		ToBlackPage();
		Slot0("speedLimit5");
		MainChar hero = Play();
		Host.Step(5);
		Tap();
		Assert.True(Host.StepUntil(() => hero.generalSpeed > 0f, 120));
		Host.Step(30);
		string speed = ((int)hero.generalSpeed).ToString();
		Assert.Equal(speed, UI.Get<TextMeshPro>("speedometer").text);
		// The mission counting the hero's speed hears it.
		Assert.Equal(speed, ((int)MissionMaster2.Get("speedLimit5").progress).ToString());
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// A run from the menu's play, the hero launched, with these level missions in the slots after
	/// the tutorial's. The gummies' prefabs hold their collider; those the test places stand on
	/// the ground, where the hero meets them.
	/// </summary>
	static MainChar RunWith(params string[] levelMissions)
	{
		Up();
		SaveObject.Get<Progress>().chiliBomb = 0;
		MissionSave save = SaveObject.Get<MissionSave>();
		save.numMissionsAllowed = 3 + levelMissions.Length;
		for (int i = 0; i < levelMissions.Length; i++)
		{
			save.activeMissions.Add(new Mission2Data { id = levelMissions[i], slot = 3 + i });
		}
		SaveObject.Refresh();
		MainChar hero = Play(() =>
		{
			Collider("enemies/01_base/basic1", 60);
			Collider("enemies/01_base/police", 60).GetComponent<BasicEnemy>().specialEffect = SpecialEnemyType.police;
			Collider("enemies/01_base/explosiveWalker", 60).AddComponent<EnemyExploder>().specialEffect = SpecialEnemyType.explosive;
		});
		Host.Step(5);
		Tap();
		Host.Step(10);
		return hero;
	}

	/// <summary>A gummy of that prefab, a ground one, standing there for the hero to meet.</summary>
	static BasicEnemy Place(string path, Vector3 at)
	{
		BasicEnemy enemy = Puppet.instantiate(path, at).GetComponent<BasicEnemy>();
		enemy.gameObject.layer = 10;
		enemy.isGroundEnemy = true;
		return enemy;
	}

	/// <summary>A stomp from low enough to meet nothing on the way down, onto the gummies of these prefabs just ahead where he lands; it is over with its blast.</summary>
	static BasicEnemy[] Stomp(MainChar hero, System.Action atTap, params string[] onto)
	{
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > -300 && hero.y < 0 && !hero.stomping, 600));
		atTap?.Invoke();
		Tap();
		Assert.True(Host.StepUntil(() => hero.stomping && hero.y < -420, 60));
		BasicEnemy[] placed = onto.Select(path => Place(path, new Vector3(hero.x + hero.generalSpeed, -570, hero.transform.position.z))).ToArray();
		Assert.True(Host.StepUntil(() => !hero.stomping, 10));
		Host.Step(3);
		return placed;
	}

	[Fact]
	public void ARunsStompsKillsAndDoorMoveTheTutorialsMissionsAndALevelMissionCountingGummies()
	{
		MainChar hero = RunWith("basicGummies3", "distanceUnhurt0");
		int gummies = 0;
		foreach (string kill in new[] { "groundGummyKilled", "flyingGummyKilled" })
		{
			MissionMaster2.caller.Listen(kill, () => gummies++);
		}
		BasicEnemy[] stomped = Stomp(hero, null, "enemies/01_base/explosiveWalker", "enemies/01_base/basic1", "enemies/01_base/basic1");
		Assert.True(stomped.All(e => e.isDead));
		Assert.Equal(1, MissionMaster2.Get("initialMission1").progress);
		Assert.True(gummies >= 2);
		Assert.Equal(gummies, MissionMaster2.Get("basicGummies3").progress);
		// 2500 flown.
		Assert.True(GameHelper.instance.distance > 2500);
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("distanceUnhurt0").state);

		// Through the first door.
		ThroughTheFirstDoor(hero);
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("initialMission3").state);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AStompsMissionCountsTheGummiesItsBlastKills_NotALandingsNorACop()
	{
		MainChar hero = RunWith("basicGummies0");
		Mission2 stompKills = MissionMaster2.Get("basicGummies0");
		var heard = new List<string>();
		foreach (string kill in new[] { "groundGummyKilled", "flyingGummyKilled", "policeKilled" })
		{
			MissionMaster2.caller.Listen(kill, () => heard.Add(kill));
		}

		// He comes down on a gummy without a stomp.
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > -300, 600));
		BasicEnemy landed = Place("enemies/01_base/basic1", hero.transform.position);
		Assert.True(Host.StepUntil(() => landed.isDead, 5));
		Assert.Equal(new[] { "groundGummyKilled" }, heard);

		// The stomp's blast kills the two gummies and the cop placed, and the run's gummies near.
		Stomp(hero, heard.Clear, "enemies/01_base/basic1", "enemies/01_base/police", "enemies/01_base/basic1");
		Assert.Contains("policeKilled", heard);
		int gummies = heard.Count(k => k != "policeKilled");
		Assert.True(gummies >= 2);
		Assert.Equal(gummies, stompKills.progress);

		// The stomp is over: the next gummy he comes down on counts no more.
		Assert.True(Host.StepUntil(() => hero.vY < 0, 120));
		landed = Place("enemies/01_base/basic1", hero.transform.position);
		Assert.True(Host.StepUntil(() => landed.isDead, 5));
		Assert.Equal(gummies, stompKills.progress);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MorbucksTouchedMovesTheTutorialsMission_AnExplosionsMissionCountsOnlyWhatItsRocketsBlastKills()
	{
		MainChar hero = RunWith("puncheusPilot1");
		Mission2 explosionKills = MissionMaster2.Get("puncheusPilot1");
		GameObject rocket = Collider("MainCharEffects/MorbucksRocket", 30);
		rocket.AddComponent<ParticleSystem>();
		rocket.AddComponent<MorbucksRocket>();
		GameObject morbucks = Collider("enemies/Morbucks", 60);
		morbucks.layer = 10;
		EnemyMorbucks special = morbucks.AddComponent<EnemyMorbucks>();
		special.specialEffect = SpecialEnemyType.morbucks;
		special.priority = 1;
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > 100, 300));
		Puppet.instantiate("enemies/Morbucks", hero.transform.position);
		Assert.True(Host.StepUntil(() => hero.currentState is MainCharStateMorbucks, 5));
		Assert.Equal(Mission2State.accomplished, MissionMaster2.Get("initialMission2").state);

		// A tap drops the rocket onto two gummies coming under him: its blast kills them, and any
		// other gummy near.
		var kills = new List<string>();
		foreach (string kill in new[] { "groundGummyKilled", "flyingGummyKilled" })
		{
			MissionMaster2.caller.Listen(kill, () => kills.Add(kill));
		}
		BasicEnemy[] below = { Puppet.instantiate("enemies/01_base/basic1", hero.transform.position + new Vector3(290, -140, 0)).GetComponent<BasicEnemy>(),
			Puppet.instantiate("enemies/01_base/basic1", hero.transform.position + new Vector3(320, -140, 0)).GetComponent<BasicEnemy>() };
		Tap();
		Assert.True(Host.StepUntil(() => below.All(g => g.isDead), 10));
		Assert.True(kills.Count >= 2);
		Assert.Equal(kills.Count, explosionKills.progress);

		// The blast is over: a gummy he hits then counts no more.
		BasicEnemy hit = Place("enemies/01_base/basic1", hero.transform.position);
		Assert.True(Host.StepUntil(() => hit.isDead, 5));
		Assert.Equal(kills.Count - 1, explosionKills.progress);
		// The special hands back, as a run's next state would find it.
		Assert.True(Host.StepUntil(() => hero.currentState is MainCharStateNormal, 240));
		Assert.Empty(Host.errors);
	}
}

public class DebriefTests : LaunchTest
{
	/// <summary>The debrief's missions page with a strip a slot, each with its tier, candies and progress.</summary>
	static MissionStrip2[] Strips()
	{
		Transform page = UI.GetPage("debriefMissions", true).transform;
		page.GetComponent<MissionPageForDebrief>();
		var strips = new MissionStrip2[3];
		for (int i = 0; i < 3; i++)
		{
			Transform strip = page.Find("strip" + i);
			strip.Find("content/tier").GetComponent<MissionTier>();
			strip.Find("content/rewardCandies").GetComponent<MissionCandies>();
			strip.Find("content/progress").GetComponent<MissionDisplayPart2>();
			strips[i] = strip.GetComponent<MissionStrip2>();
			typeof(MissionStrip2).GetField("slot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(strips[i], i);
		}
		return strips;
	}

	[Fact]
	public void TheCardsPayTheRunThenTheStripsCollectTheAccomplishedMission()
	{
		ToBlackPage();
		MissionMaster2.Unlock("newGamePlus");
		MissionMaster2.Call("startStomp");
		MissionMaster2.Increment("jellyRogerKilled", 2);
		MissionMaster2.Call("doorExit");
		MissionStrip2[] strips = Strips();
		long golds = (long)SaveObject.Get<Progress>().golds;
		// A boosted launch bought, at 4 times.
		SaveObject.Get<KongStats>().NL = 1;
		SaveObject.Get<KongStats>().NLM = 4f;

		RunToTheDebrief(1000);
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("debriefButtons"), 300));
		// The 1000 given and what the run's gummies paid, by the multiplier.
		golds += 4 * GameMaster.playerStats.killMoney;
		Assert.Equal(golds, (long)SaveObject.Get<Progress>().golds);
		Assert.Equal("4", UI.Get<TextMeshPro>("fieldTotalMultiplier").text);

		// The reward cards' prefab, as the shop's pinata cards have it.
		PinataCard card = Resources.Load<GameObject>("ui/pinataCard").AddComponent<PinataCard>();
		card.discountText = card.transform.Find("discountLabel/text").gameObject.AddComponent<TextMeshPro>();
		card.cashCore.transform.Find("discountSpr").gameObject.AddComponent<AlignMe>();
		card.candyShardsCore.transform.Find("discountSpr").gameObject.AddComponent<AlignMe>();

		// The reward's continue shows once its cards are open.
		GameObject more = UI.Get("missionContinue").gameObject;
		more.SetActive(false);

		FPI.inst.DecideNextDebriefScreen();
		Assert.Contains("debriefMissions", Launch.PagesShown());
		Assert.Equal("2/5", strips[0].transform.Find("content/progress").GetComponent<TextMeshPro>().text);
		Renderer cleared = strips[2].transform.Find("content/cleared").GetComponent<Renderer>();
		Assert.True(Host.StepUntil(() => cleared.enabled, 100));

		TextMeshPro tier = strips[2].transform.Find("content/tier").GetComponent<TextMeshPro>();
		var tiers = new List<string> { tier.text };
		Func<Func<bool>, Func<bool>> noting = until => () =>
		{
			if (tiers.Last() != tier.text) tiers.Add(tier.text);
			return until();
		};
		// Once the cards are open, the reward's continue takes them away.
		Assert.True(Host.StepUntil(noting(() => more.activeSelf), 600));
		Host.Step(10);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PinataCard>());
		FPI.inst.RewardReceived(null);
		Host.Step();
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PinataCard>());
		Assert.True(Host.StepUntil(noting(() => Launch.PagesShown().Contains("debriefEnd")), 1200));
		Assert.Equal(new[] { "3", "2", "1", "0" }, tiers.Take(4));
		Assert.Equal(Mission2State.finished, MissionMaster2.Get("initialMission3").state);
		// Each of the three cards drew cash or 25 candy shards, beside the mission's 3 candies.
		long shards = (long)SaveObject.Get<Progress>().candyDust - 3;
		Assert.True(shards % 25 == 0 && (shards == 75 || (long)SaveObject.Get<Progress>().golds > golds));
		golds = (long)SaveObject.Get<Progress>().golds;
		Assert.Equal("basicGummies0", MissionPicker2.GetSlot(2).mission.id);
		Assert.True(strips[2].gameObject.activeSelf);
		Assert.Empty(Host.errors);

		Host.Step(5);
		Relaunch();
		ToBlackPage();
		Assert.Equal(Mission2State.finished, MissionMaster2.Get("initialMission3").state);
		Assert.Equal("basicGummies0", MissionPicker2.GetSlot(2).mission.id);
		Assert.Equal(golds, (long)SaveObject.Get<Progress>().golds);
	}

	[Fact]
	public void TheLauncherPageEndingHidesItAndTheDebriefShowsItsNextScreen()
	{
		ToBlackPage();
		RunToTheDebrief(0);
		UIPage page = UI.GetPage("unlockLauncher", true);
		var reaction = page.GetComponent<UIReactionShowLauncha>();
		reaction.trigger = ReactionTrigger.Show;
		// The page holds a button and is the reaction's item, as its prefab has it.
		page.transform.Find("continue").GetComponent<UIButton>();
		reaction.SetMyItem(page.gameObject);
		page.Show();
		Host.Step(200);
		reaction.OnClick();
		Host.Step(30);
		Assert.False(page.isShown);
		Assert.Contains("debriefMissions", Launch.PagesShown());
		Assert.Equal(2, Debrief.debriefStep);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ARewardStarPopsFliesIntoTheTrayAndWaitsUntilCalledAway()
	{
		ToBlackPage();
		// In a run.
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		Transform tray = UI.Get("starTray").transform;

		NotificationStar star = Puppet.instantiate("ui/notificationStar", Vector3.zero).GetComponent<NotificationStar>();
		star.isCandy = true;
		int slot = NotificationStar.numStars;
		Assert.True(Host.StepUntil(() => star.transform.parent == tray, 300));
		Assert.Equal(tray.position.x + 70 * slot, star.transform.position.x, 3);
		Host.Step(120);
		Assert.Same(tray, star.transform.parent);

		bool arrived = false;
		Assert.Same(star, GameMaster.caller.Echo<NotificationStar>("callCandy").Single());
		star.gotoTarget(() => arrived = true, Vector3.zero);
		Assert.True(Host.StepUntil(() => arrived, 60));
		// Back in its pool.
		Assert.NotSame(tray, star.transform.parent);
		Assert.False(star.GetComponent<Puppet>().enabled);
		Assert.Empty(Host.errors);
	}
}
