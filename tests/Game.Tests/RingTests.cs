/*
 * Launches full runs into the ring and checks the launch off the ropes, each opponent's own moves,
 * the tacorazzi's photo, the last boss, the ending and a rift's floor. OpponentPrefab, Sequence,
 * LastBossPrefab and TacorazziPrefab change prefabs loaded from Resources. They are passed as the
 * action that Run or Play receives, so the run's scene spawns the changed prefabs. Each test then
 * drives the hero with Tap, or by forcing his speed each step, and waits with StepUntil under a
 * budget of steps.
 */
using System.Linq;
using GAF.Core;
using UnityEngine;
using Xunit;

/// <summary>A run against the session's opponent in the ring, as the run's scene spawns it.</summary>
public class RingTests : LaunchTest
{
	/// <summary>The current opponent's prefab: a GAF clip playing on its own (2 engine frames a
	/// clip frame) with its events, a hit box on the hero's layer.</summary>
	static GAFMovieClip OpponentPrefab<T>(string name, uint frames, params (uint frame, string name)[] events) where T : BasicRingOpponent
	{
		// This sets the session's currentOpponent to the name, but a save's curOpponent can still
		// choose another, as TheOpponentChosenInTheSaveIsTheOneInTheRing shows.
		GameMaster.sessionStats.currentOpponent = name;
		GameObject prefab = Resources.Load<GameObject>("enemies/00_opponents/" + name);
		var clip = prefab.AddComponent<GAFMovieClip>();
		clip.frameCount = frames;
		foreach (var e in events) clip.frameEvents.Add(new GAFFrameEvent { frame = e.frame, name = e.name });
		prefab.AddComponent<MovieClip>();
		clip.settings.playAutomatically = true;
		// The prefab must already have a child named hitbox carrying a FakeCollider; if it has
		// none, Find returns null and this line throws.
		FakeCollider box = prefab.transform.Find("hitbox").GetComponent<FakeCollider>();
		box.radius = 100;
		box.attachedRigidbody = prefab.transform;
		box.gameObject.layer = 10;
		prefab.AddComponent<T>();
		return clip;
	}

	static void Sequence(GAFMovieClip clip, string name, uint start, uint end)
	{
		clip.sequences.Add(new GAFSequence { name = name, startFrame = start, endFrame = end });
	}

	/// <summary>The last boss's prefab (its clip's kickback and hit), and the KO screen's colours.</summary>
	static void LastBossPrefab()
	{
		// koScreen.inst can be null when this runs, and only an existing KO screen gets four
		// default colours.
		if (koScreen.inst)
		{
			koScreen.inst.colors = new Color[4];
		}
		GameObject prefab = Resources.Load<GameObject>("enemies/00_opponents/lastBoss");
		prefab.AddComponent<Puppet>();
		// The boss's clip is on the mc child: kickback spans frames 1 to 10 and hit spans 11 to
		// 20, the range the boss test expects its frame to be in after the KO.
		GAFMovieClip clip = prefab.transform.Find("mc").GetComponent<GAFMovieClip>();
		clip.frameCount = 20;
		Sequence(clip, "kickback", 1, 10);
		Sequence(clip, "hit", 11, 20);
		clip.gameObject.AddComponent<MovieClip>();
		prefab.AddComponent<LastBoss>().charPosTransform = prefab.transform.Find("charPos");
	}

	/// <summary>The launcher's black page, then the run's scene with the hero's collider and the opponent.</summary>
	static MainChar Run(System.Action prefabs)
	{
		ToBlackPage();
		return Play(prefabs);
	}

	[Theory]
	[InlineData("open", "launchopen")]
	[InlineData("normal", "launchnormal")]
	[InlineData("defend", "launchdefend")]
	public void TheHeroLeavesTheRopesAtTheTapAndTheOpponentsStanceThenMakesTheLaunch(string stance, string launch)
	{
		// With events at 5, 25 and 45 of 60 frames, the longest wait is to open at 45: 44 clip
		// frames, or 88 steps, inside the budget of 150.
		MainChar hero = Run(() => OpponentPrefab<BunnyOpponent>("Bunny", 60, (5, "normal"), (25, "defend"), (45, "open")));
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		BasicRingOpponent opponent = BasicRingOpponent.inst;
		Assert.True(Host.StepUntil(() => opponent.curStance == stance, 150));
		Assert.Equal(0, hero.generalSpeed);

		// The tap comes on the step the stance changes, and the touch within 10 steps (five clip
		// frames), while the next event is 20 clip frames on, so the stance still holds at the
		// touch.
		Tap();
		Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
		// Open gives the perfect launch speed, normal the normal one and defend the defend one;
		// only open sets perfectLaunch.
		float speed = stance == "open" ? CharacterStats.opponentPerfectLaunch
			: stance == "normal" ? CharacterStats.opponentNormalLaunch : CharacterStats.opponentDefendLaunch;
		Assert.Equal(speed, hero.generalSpeed);
		Assert.Equal(launch, hero.currentAnim);
		Assert.Equal(stance == "open", hero.perfectLaunch);
		Assert.True(Host.StepUntil(() => Chronos.GlobalClock.theClock.localTimeScale == 1f, 30));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSessionsRubberBanditShootsOnItsEventsAndOpensAfterSeventeenRightShots()
	{
		Run(() => Sequence(OpponentPrefab<RubberbanditOpponent>("RubberBandit", 6, (2, "Shoot_Elastics_Left"), (4, "Shoot_Elastics_Right")), "paparazziLoop", 5, 6));
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		BasicRingOpponent bandit = BasicRingOpponent.inst;
		Assert.IsType<RubberbanditOpponent>(bandit);

		Assert.True(Host.StepUntil(() => bandit.GetComponentsInChildren<RubberBand>().Length == 2, 20));
		Assert.NotEqual("open", bandit.curStance);
		// One loop of the clip is 6 clip frames, or 12 steps, so the budget of 12 * 17 steps
		// allows seventeen loops with one right shot each.
		Assert.True(Host.StepUntil(() => bandit.curStance == "open", 12 * 17));
		Assert.True(bandit.clip.currentFrame >= 5);
		// Once the bandit is open no new band appears: the count stays the same over 24 steps,
		// which is two loops' worth.
		int shots = Object.FindObjectsOfType<RubberBand>().Length;
		Host.Step(24);
		Assert.Equal(shots, Object.FindObjectsOfType<RubberBand>().Length);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheIceCreamWizardRisesWhileFlexingAndSinksOnceRecovered()
	{
		Run(() =>
		{
			GAFMovieClip clip = OpponentPrefab<IceCreamWizardOpponent>("IceCreamWizard", 50, (5, "normal"));
			Sequence(clip, "main", 1, 40);
			Sequence(clip, "flexRecover", 41, 50);
		});
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		BasicRingOpponent wizard = BasicRingOpponent.inst;
		Assert.True(Host.StepUntil(() => wizard.curStance == "normal", 20));

		// During main the wizard rises more than 50 in 30 steps; 40 steps later the clip is past
		// frame 40, in flexRecover, and over the next 30 steps it sinks more than 50.
		float y = wizard.y;
		Host.Step(30);
		Assert.True(wizard.y > y + 50f);
		Host.Step(40);
		Assert.True(wizard.clip.currentFrame > 40);
		y = wizard.y;
		Host.Step(30);
		Assert.True(wizard.y < y - 50f);
		Assert.Empty(Host.errors);
	}

	/// <summary>The tacorazzi's prefab (drawn, and playing on through the photo), and two peppers owned.</summary>
	static void TacorazziPrefab()
	{
		GameObject taco = Resources.Load<GameObject>("MainCharEffects/Tacorazzi");
		taco.AddComponent<MeshRenderer>();
		// With activeState Multi and the states Play and PlayAlternative, the tacorazzi's puppet
		// stays active in both, and the photo's tap puts the game in PlayAlternative.
		Puppet pup = taco.GetComponent<Puppet>();
		pup.activeState = GameState.Multi;
		pup.activeStates = new[] { GameState.Play, GameState.PlayAlternative };
		taco.AddComponent<Tacorazzi>();
		// Two peppers are owned: a photo spends one, and a plain launch or a launch without a
		// photo spends none.
		SaveObject.Get<Progress>().paparazziPepper = 2;
	}

	[Fact]
	public void TheTacorazziFocusesOnTheOpenedOpponentThenSwoopsInAtTheLaunchAndExplodes()
	{
		MainChar hero = Run(() =>
		{
			Sequence(OpponentPrefab<BunnyOpponent>("Bunny", 30, (25, "open")), "paparazziLoop", 26, 30);
			TacorazziPrefab();
		});
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		BasicRingOpponent opponent = BasicRingOpponent.inst;
		// The pepper owned brings the tacorazzi into the ring once the session's fight music plays.
		Assert.True(Host.StepUntil(() => Object.FindObjectOfType<Tacorazzi>() != null, 30));
		GameObject taco = Object.FindObjectOfType<Tacorazzi>().gameObject;
		AudioObject music = AudioController.GetCurrentMusic();
		Assert.Equal("fight", music?.name);

		// Frame 25 is 48 steps from frame 1, so the photo starts inside the budget of 70.
		Assert.True(Host.StepUntil(() => hero.isPaparazzi, 70));
		Host.Step(120);
		// 120 steps into the photo the tacorazzi is within 600 of the hero, and more than five
		// Concentrique rings all aim at the opponent's collider.
		Assert.InRange(Vector3.Distance(taco.transform.position, hero.transform.position), 0f, 600f);
		var rings = Object.FindObjectsOfType<Concentrique>();
		Assert.True(rings.Length > 5);
		Assert.All(rings, r => Assert.Same(opponent.coll.transform, r.toConcentrateOn));

		// The tap takes the photo, and on the next step the state is PlayAlternative. Within 60
		// steps the tacorazzi's GameObject is destroyed and compares equal to null, the fight
		// music is gone, the state is back to Play and one pepper is spent.
		Tap();
		Host.Step();
		Assert.Equal(GameState.PlayAlternative, PuppetMaster.gameState);
		Assert.True(Host.StepUntil(() => taco == null, 60));
		Assert.True(music == null);
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.Equal(1, (int)SaveObject.Get<Progress>().paparazziPepper);
		// No ring's puppet stays enabled, and the launch that follows the photo is perfect.
		Assert.DoesNotContain(Object.FindObjectsOfType<Concentrique>(), r => r.pup.enabled);
		Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
		Assert.True(hero.perfectLaunch);
		// The perfect launch's slow motion passes.
		Assert.True(Host.StepUntil(() => Chronos.GlobalClock.theClock.localTimeScale == 1f, 30));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WithAPepperOwnedATapBeforeTheOpponentOpensIsAPlainLaunchThatKeepsThePepper()
	{
		MainChar hero = Run(() =>
		{
			OpponentPrefab<BunnyOpponent>("Bunny", 60, (5, "normal"));
			TacorazziPrefab();
		});
		Assert.True(Host.StepUntil(() => Object.FindObjectOfType<Tacorazzi>() != null, 30));
		float health = SaveObject.Get<Progress>().curOpponentHealth;
		Tap();
		Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
		// The touch takes exactly one hit, hero.bodybuilding, off the opponent's health.
		Assert.Equal(health - hero.bodybuilding, SaveObject.Get<Progress>().curOpponentHealth);
		Assert.Equal(2, (int)SaveObject.Get<Progress>().paparazziPepper);
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFirstRunsOpponentOpenedBeforeTheMusicIsLaunchedOnWithNoPhotoAndTheRunEndsIntoTheDebrief()
	{
		MainChar hero = Run(() =>
		{
			// Him opens at frame 3, four steps in, before any music plays. Without music there is
			// no photo, yet the tap still makes a perfect launch and both peppers are kept.
			OpponentPrefab<HimOpponent>("Him", 30, (3, "open"));
			TacorazziPrefab();
		});
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null && BasicRingOpponent.inst.curStance == "open", 20));
		Assert.Null(AudioController.GetCurrentMusic());
		Assert.True(Host.StepUntil(() => Object.FindObjectOfType<Tacorazzi>() != null, 30));
		Tap();
		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 60));
		Assert.True(hero.perfectLaunch && !hero.isPaparazzi);
		Assert.Equal(2, (int)SaveObject.Get<Progress>().paparazziPepper);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InTheEndingTheLastBossAppearsTakesHitsDownItsHealthBarAndItsDefeatShowsTheKOScreen()
	{
		MainChar hero = Run(LastBossPrefab);
		SaveObject.Get<Progress>().chiliBomb = 0;
		koScreen ko = koScreen.inst;
		Assert.False(ko.gameObject.activeSelf);
		Tap();
		Host.Step(5);

		// Setting the ending state by hand brings on the boss within 5 steps, more than 6000 ahead
		// of the hero, with the bossHealth page shown.
		hero.currentState = new MainCharStateEnding();
		Assert.True(Host.StepUntil(() => LastBoss.instance != null, 5));
		LastBoss boss = LastBoss.instance;
		Assert.True(boss.x > hero.x + 6000);
		UIPage page = UI.GetPage("bossHealth");
		var bar = page.transform.Find("bar").GetComponent<tk2dClippedSprite>();
		Assert.True(page.isShown);
		Host.Step(20);
		// The bar's clipTopRight.x follows the boss's health: 1 at full and 0.8 at 800 health, so
		// full health here is 1000.
		Assert.Equal(1f, bar.clipTopRight.x);

		// The level brings the boss's marker to the hero: the boss stops him and takes the hit of his speed.
		hero.generalSpeed = 150;
		Assert.True(Host.StepUntil(() => hero.onLastBoss, 120));
		Host.Step(20);
		Assert.Equal(800f, SaveObject.Get<Progress>().lastBossHealth);
		Assert.Equal(0.8f, bar.clipTopRight.x, 3);
		Assert.True(hero.onLastBoss && !boss.killed);

		// After the first GetHurt(350) the bar reads 0.4 and the KO screen is still off; the
		// second call kills the boss and shows the KO screen at once, without a step.
		boss.GetHurt(350);
		Host.Step(20);
		Assert.Equal(0.4f, bar.clipTopRight.x, 3);
		Assert.False(ko.gameObject.activeSelf);
		boss.GetHurt(350);
		Assert.True(boss.killed);
		Assert.True(ko.gameObject.activeSelf);
		// The KO screen is moved under the cameraman at local position (0, 0, 1011), and the
		// boss's clip is on its hit frames, 11 to 20.
		Assert.Same(Cameraman.inst.transform, ko.transform.parent);
		Assert.Equal(new Vector3(0, 0, 1011), ko.transform.localPosition);
		Assert.InRange(boss.mc.currentFrame, 11u, 20u);
		// The hero is sent on at 100.
		Assert.True(Host.StepUntil(() => hero.generalSpeed == 100 && hero.vY == 30, 3));
		// 20 steps later the bar is empty and the page hidden, the hero is off the boss, and the
		// KO screen is destroyed within 60 steps.
		Host.Step(20);
		Assert.Equal(0f, bar.clipTopRight.x);
		Assert.False(page.isShown);
		Assert.False(hero.onLastBoss);
		Assert.True(Host.StepUntil(() => ko == null, 60));

		// The next run shows no boss bar.
		GameMaster.EndSession();
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		Host.Step(10);
		Assert.False(page.isShown);
		Assert.Empty(Host.errors);
	}

	/// <summary>The opponent of the first theory, in each run's scene.</summary>
	static void Bunny()
	{
		OpponentPrefab<BunnyOpponent>("Bunny", 60, (5, "normal"), (25, "defend"), (45, "open"));
	}

	[Fact]
	public void LaunchesAgainstTheSameOpponentTakeTheHealthItKeepsDownAndTheLastKnocksItOut()
	{
		MainChar hero = Run(Bunny);
		Progress progress = SaveObject.Get<Progress>();
		// Health starts at CharacterStats.opponentHealth and is then set to 2.5 hits. Each run's
		// normal hit takes one, leaving 1.5, then 0.5, then max(0, -0.5) = 0 on run 3, the only
		// KO.
		Assert.Equal(CharacterStats.opponentHealth, progress.curOpponentHealth);
		// Earlier runs left it with two and a half normal hits.
		float hit = hero.bodybuilding;
		progress.curOpponentHealth = 2.5f * hit;
		for (int run = 1; run <= 3; run++)
		{
			if (run > 1)
			{
				GameMaster.EndSession();
				Launch.Play();
				Assert.True(Host.StepUntil(() => MainChar.instance != null && MainChar.instance != hero, 60));
				hero = MainChar.instance;
			}
			Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null && BasicRingOpponent.inst.curStance == "normal", 150));
			BasicRingOpponent opponent = BasicRingOpponent.inst;
			Tap();
			Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
			Assert.Equal(Mathf.Max(0f, 2.5f - run) * hit, progress.curOpponentHealth, 3);
			Assert.Equal(run == 3, opponent.isKO);
			// A KO'd opponent takes the hit at 30 fps, a normal one's passes at once.
			Assert.Equal(run == 3 ? 30u : 300u, opponent.clip.clip.settings.targetFPS);
		}
		Assert.Equal(1f, MissionMaster2.Get("achiev_07_title").progress);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnTheRopesTheHeroHoldsStillUntilTheTap()
	{
		MainChar hero = Run(Bunny);
		Host.Step(2);
		Vector3 at = hero.transform.position;
		// For 300 steps on the ropes the hero keeps the rope animation and his exact position and
		// never fall-stomps; after the tap he is higher and moving.
		for (int i = 0; i < 300; i++)
		{
			Host.Step();
			Assert.Equal("rope", hero.currentAnim);
			Assert.Equal(at, hero.transform.position);
			Assert.False(hero.fallStomping);
		}
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst.curStance == "normal", 150));
		Tap();
		Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
		Host.Step();
		Assert.True(hero.y > at.y && hero.generalSpeed > 0);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheOpponentChosenInTheSaveIsTheOneInTheRing()
	{
		ToBlackPage();
		// The session's opponents by number, as its object holds them.
		GameMaster.sessionStats.opponents = new[] { "RubberBandit", "IceCreamWizard", "Bunny" };
		SaveObject.Get<Progress>().curOpponent = 1;
		Play(() =>
		{
			OpponentPrefab<IceCreamWizardOpponent>("IceCreamWizard", 50, (5, "normal"));
			OpponentPrefab<BunnyOpponent>("Bunny", 60, (5, "normal"));
		});
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		Assert.IsType<IceCreamWizardOpponent>(BasicRingOpponent.inst);
		Assert.Equal("IceCreamWizard", GameMaster.sessionStats.currentOpponent);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Launched, then four doors behind him as a run leaves the level there, the last door ahead;
	/// he goes at it fast, till he is through or stopped.
	/// </summary>
	static void ToTheLastDoor(MainChar hero)
	{
		Assert.True(Host.StepUntil(() => GameMaster.canControl, 120));
		Tap();
		Host.Step(2);
		// The events before dLvl5 are dropped, step 4 and a count of four doors stand for the
		// doors already passed, and the distance puts the hero 4000 short of dLvl5.
		GameHelper.instance.currentLevel.events.RemoveAll(e => e.time < Level1.dLvl5);
		GameHelper.instance.currentStep = 4;
		LevelEventMonitor.numDoors = 4;
		GameHelper.instance.distance = Level1.dLvl5 - 4000;
		Assert.True(Host.StepUntil(() => Door.inst != null, 10));
		// On each step until he dies or the fifth door is counted, his speed is forced to 400 and
		// his vertical speed to 0.
		Assert.True(Host.StepUntil(() =>
		{
			if (hero.isDead || LevelEventMonitor.numDoors == 5)
			{
				return true;
			}
			hero.generalSpeed = 400;
			hero.vY = 0;
			return false;
		}, 300));
	}

	[Fact]
	public void ThroughTheLastDoorAtTheStorysEndComeTheEndingTheLastBossItsKOTheCutSceneAndTheDebrief()
	{
		ToBlackPage();
		// Earlier runs hit the boss.
		Progress progress = SaveObject.Get<Progress>();
		progress.chiliBomb = 0;
		progress.lastBossHealth = 100;

		// The first run at the last door meets the mech there: he stops, the save keeps that he reached it.
		MainChar hero = Play();
		ToTheLastDoor(hero);
		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 20));
		Assert.Equal(4, LevelEventMonitor.numDoors);
		Assert.Contains(SpecialEvent.BDLastDoorMojoMech, GameMaster.playerStats.specialEvents);
		Assert.True(progress.reachedLastDoor);
		GameMaster.EndSession();

		// The second run adds the boss, the pedestal's bag clip (sliding on 1 to 10, stopSliding
		// on 11 to 20) and a ParticleSystem on burst.
		hero = Play(() =>
		{
			LastBossPrefab();
			// The pedestal at the end of the slide: the bag's clip and its burst.
			Transform pedestal = Resources.Load<GameObject>("Backgrounds/Environment6Pedestal").transform;
			GAFMovieClip bag = pedestal.Find("bag").gameObject.AddComponent<GAFMovieClip>();
			bag.frameCount = 20;
			Sequence(bag, "sliding", 1, 10);
			Sequence(bag, "stopSliding", 11, 20);
			bag.gameObject.AddComponent<MovieClip>();
			pedestal.Find("burst").gameObject.AddComponent<ParticleSystem>();
		});
		Assert.True(Host.StepUntil(() => MainChar.instance != hero, 60));
		hero = MainChar.instance;
		koScreen ko = koScreen.inst;
		ToTheLastDoor(hero);
		// Reaching the last door again, after the save has recorded it, puts the game in its
		// ending: isEnding and finished are set and the hero is in the ending state.
		Assert.True(GameHelper.instance.isEnding && hero.finished);
		Assert.IsType<MainCharStateEnding>(hero.currentState);

		// The boss, at 100 health, is killed within 300 steps. The run then debriefs with the bag
		// reached, FinishedGame recorded, achiev_08_title complete, the debrief page shown and
		// chiliBomb still 0.
		Assert.True(Host.StepUntil(() => LastBoss.instance != null && LastBoss.instance.killed, 300));
		Assert.True(ko.gameObject.activeSelf);
		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 20));
		Assert.True(progress.reachedBag);
		Assert.Contains(SpecialEvent.FinishedGame, GameMaster.playerStats.specialEvents);
		Assert.Equal(1f, MissionMaster2.Get("achiev_08_title").progress);
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("debrief"), 10));
		Assert.Equal(0, (int)progress.chiliBomb);
		Assert.Empty(Host.errors);
	}
}

/// <summary>A run on a rift's floor, as a save past the story leaves it.</summary>
public class RiftTests : LaunchTest
{
	[Fact]
	public void ARiftRunBreaksThroughItsDoorToTheNextFloorThatTheSaveKeepsAndTheDebriefPops()
	{
		ToBlackPage();
		DebriefPage();
		Progress progress = SaveObject.Get<Progress>();
		progress.rift = 1;
		progress.chiliBomb = 0;
		// The action only looks up the Shadow on the hero prefab's shadow child; the lambda's
		// result is dropped, since Play takes an Action.
		MainChar hero = Play(() => Resources.Load<GameObject>("MainChar/burritoBison").transform.Find("shadow").GetComponent<Shadow>());
		Assert.Equal(1, GameHelper.instance.riftLevel);
		Tap();
		Host.Step(2);
		// The story's first door is not on a rift's floor: its first infinite door is.
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Host.Step(5);
		Assert.Null(Door.inst);
		GameHelper.instance.distance = 200000 - 1000;
		Assert.True(Host.StepUntil(() => Door.inst != null, 30));
		Door door = Door.inst;
		Assert.Equal(FieldStats.doorStrength, door.forceToHave);
		Assert.Equal(210f, door.forceToHave);
		Assert.True(Host.StepUntil(() =>
		{
			if (LevelEventMonitor.numDoors == 1)
			{
				return true;
			}
			hero.generalSpeed = 400;
			hero.vY = 0;
			return false;
		}, 300));
		Assert.True(hero.inRift);

		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("debriefButtons"), 600));
		Assert.Contains(SpecialEvent.NewRiftFloor, GameMaster.playerStats.specialEvents);
		// rift stays at 1 until DecideNextDebriefScreen shows pop_newFloor, which moves it to 2.
		Assert.Equal(1, (int)progress.rift);
		FPI.inst.DecideNextDebriefScreen();
		Assert.Contains("pop_newFloor", Launch.PagesShown());
		Assert.Equal(2, (int)progress.rift);
		Assert.Empty(Host.errors);
	}
}
