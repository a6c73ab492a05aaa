using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The specials in a run started as the game starts one: a special enemy touched, or an item used,
/// switches the hero into its state, which runs its rule with its objects and hands back to the
/// normal state. Prefabs hold, from the test, only what their art would.
/// </summary>
public class SpecialsTests : LaunchTest
{
	/// <summary>A run as the game starts one: the launch, Launch.Play() and the tap; the hero's prefab holds its collider.</summary>
	static MainChar Run(int chiliBombs = 0, System.Action prefabs = null)
	{
		ToBlackPage();
		SaveObject.Get<Progress>().chiliBomb = chiliBombs;
		Play(prefabs);
		Host.Step(5);
		Tap();
		Host.Step(10);
		return MainChar.instance;
	}

	/// <summary>
	/// A special enemy of the run comes at the hero (its prefab: a player-layer collider, its
	/// special and a priority over the normal state's) and the hero touches it as he comes down;
	/// the state it gives is returned, the missions told.
	/// </summary>
	static S Touch<S, E>(string path, SpecialEnemyType effect, int priority = 1) where S : MainCharState where E : BasicEnemy
	{
		MainChar hero = Coming<E>(path, effect, priority);
		Puppet.instantiate(path, hero.transform.position);
		Assert.True(Host.StepUntil(() => hero.currentState is S, 5));
		Assert.Equal(new[] { "touchAnySpecial", "inSpecialBegin" }, missions);
		return (S)hero.currentState;
	}

	/// <summary>The special enemy's prefab, the missions listened to; the hero, once he comes down.</summary>
	static MainChar Coming<E>(string path, SpecialEnemyType effect, int priority = 1) where E : BasicEnemy
	{
		MainChar hero = MainChar.instance;
		E prefab = Prefab<E>(path, typeof(FakeCollider));
		prefab.gameObject.layer = 10;
		prefab.GetComponent<FakeCollider>().radius = 60;
		prefab.specialEffect = effect;
		prefab.priority = priority;
		List<string> heard = missions = new List<string>();
		foreach (string call in new[] { "touchAnySpecial", "inSpecialBegin", "noMoreSpecial" })
		{
			MissionMaster2.caller.Listen(call, () => heard.Add(call));
		}
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > 100, 300));
		return hero;
	}
	/// <summary>What the missions heard since the touch.</summary>
	static List<string> missions;

	/// <summary>The state hands back to the normal one within frames, and the missions hear it.</summary>
	static void BackToNormal(int frames)
	{
		Assert.True(Host.StepUntil(() => MainChar.instance.currentState is MainCharStateNormal, frames));
		Host.Step(3);
		Assert.Equal("noMoreSpecial", missions[missions.Count - 1]);
		Assert.Empty(Host.errors);
	}

	/// <summary>A prefab as its art would hold it: a sprite, what the class reads (a collider on itself), the class.</summary>
	static T Prefab<T>(string path, params System.Type[] parts) where T : Component
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		prefab.AddComponent<tk2dSprite>();
		foreach (System.Type part in parts)
		{
			Component c = prefab.AddComponent(part);
			if (c is FakeCollider)
			{
				((FakeCollider)c).attachedRigidbody = prefab.transform;
			}
		}
		return prefab.AddComponent<T>();
	}

	[Fact]
	public void APogoTouchedBouncesTheHeroHighOffTheGroundUntilItEnds()
	{
		MainChar hero = Run();
		MainCharState pogo = Touch<MainCharStatePogo, EnemyPogo>("enemies/Pogo", SpecialEnemyType.pogo);
		Assert.True(Host.StepUntil(() => hero.y < 0 && hero.vY >= GummyStats.pogoVertical * 2, 300));
		Assert.Same(pogo, hero.currentState);
		BackToNormal(300);
	}

	[Fact]
	public void MorbucksTouchedCarriesTheHeroOnNeverFallingAndEverFaster_ARocketDroppedNearThrowsHimUp()
	{
		MainChar hero = Run();
		Prefab<MorbucksRocket>("MainCharEffects/MorbucksRocket", typeof(FakeCollider), typeof(ParticleSystem)).GetComponent<FakeCollider>().radius = 30;
		Touch<MainCharStateMorbucks, EnemyMorbucks>("enemies/Morbucks", SpecialEnemyType.morbucks);
		float speed = hero.generalSpeed;
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Assert.True(hero.vY >= 2);
		}
		Assert.True(hero.generalSpeed > speed);

		// A tap drops the rocket on a gummy coming below: the blast throws the hero up.
		MorbucksRocket rocket = hero.GetComponentInChildren<MorbucksRocket>();
		Puppet.instantiate("enemies/01_base/basic1", hero.transform.position + new Vector3(290, -140, 0));
		Tap();
		Assert.True(Host.StepUntil(() => rocket.transform.parent == Puppet.pooledGOs, 10));
		Assert.True(hero.vY >= 30);
		BackToNormal(240);
	}

	[Fact]
	public void AHolidayNyanTouchedPaysAPopTartSendsTheHeroOnFasterAndSteadiesHisFlight()
	{
		MainChar hero = Run();
		Prefab<NyanHolidayLikeCashbag>("MainCharEffects/NyanHolidayLikeCashbag");
		Master.occasion = "holiday";
		float speed = hero.generalSpeed;
		Touch<MainCharStateNyan, EnemyPogo>("enemies/NyanHoliday", SpecialEnemyType.nyan);
		Master.occasion = "";
		Assert.True(hero.generalSpeed > speed + GummyStats.nyanHorizontal * 0.5f);
		Assert.Equal(1, (int)SaveObject.Get<Progress>().popTarts);
		Assert.NotNull(Object.FindObjectOfType<NyanHolidayLikeCashbag>());
		// On the rainbow he flies level.
		Host.Step(60);
		Assert.True(Mathf.Abs(hero.vY - GummyStats.nyanVertical * 0.1f) < 0.5f);
		BackToNormal(300);
	}

	[Fact]
	public void TheAdGummyStaysNearTheHero_ReachedItTurnsHimIntoAPinata_EachLandingPaysCash()
	{
		MainChar hero = Run(prefabs: () =>
		{
			// Owned, with the ads bought off: the run's spawner sends it at once.
			SaveObject.Get<Progress>().adGummy = true;
			SaveObject.Get<KongStats>().na = true;
			SaveObject.Get<Times>().adTime = 0.5f;
			EnemyPinata art = Prefab<EnemyPinata>("enemies/AdGummy", typeof(FakeCollider));
			art.gameObject.layer = 10;
			art.GetComponent<FakeCollider>().radius = 60;
			art.priority = 1;
		});
		Assert.True(Host.StepUntil(() => EnemyPinata.inst != null, 60));
		BasicEnemy gummy = EnemyPinata.inst;
		float ahead = gummy.x - hero.x;
		Assert.True(Host.StepUntil(() =>
		{
			Assert.True(gummy.x - hero.x <= ahead);
			return gummy.x - hero.x < 100;
		}, 600));

		// He meets it.
		List<string> heard = missions = new List<string>();
		MissionMaster2.caller.Listen("noMoreSpecial", () => heard.Add("noMoreSpecial"));
		hero.transform.position = gummy.transform.position;
		Assert.True(Host.StepUntil(() => hero.currentState is MainCharStatePinata, 5));
		Assert.True(Host.StepUntil(() => hero.y <= hero.floorY + 1, 300));
		long cash = GameMaster.playerStats.killMoney;
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney >= cash + (long)(GummyStats.cashGummy * 0.25f), 60));
		BackToNormal(300);
	}

	[Fact]
	public void AnInfiniteStompTouched_StompsBringTheGoalRunningAheadNear_ItIsCaughtAndTheSpecialWon()
	{
		MainChar hero = Run();
		EnemyStompGoal goal = Prefab<EnemyStompGoal>("enemies/StompGoal", typeof(FakeCollider));
		goal.gameObject.layer = 10;
		goal.GetComponent<FakeCollider>().radius = 60;
		goal.specialEffect = SpecialEnemyType.stompGoal;
		Touch<MainCharStateInfiniteStomp, EnemyPogo>("enemies/InfiniteStomp", SpecialEnemyType.infiniteStomp);
		goal = Object.FindObjectOfType<EnemyStompGoal>();
		var heard = new List<string>();
		GameMaster.caller.Listen("lastStomp", () => heard.Add("last"));
		GameMaster.caller.Listen("SucceedStomp", () => heard.Add("won"));
		Assert.True(Host.StepUntil(() =>
		{
			if (!hero.stomping && MainCharState.canControl)
			{
				Tap();
			}
			return hero.currentState is MainCharStateNormal;
		}, 600));
		Assert.Equal(new[] { "last", "won" }, heard);
		Assert.True(goal.isDead);
		BackToNormal(1);
	}

	[Fact]
	public void ABarrelGummyTouched_EachBarrelTheHeroReachesLaunchesHimUpAndOn() =>
		BarrelsLaunchTheHero<MainCharStateBarrel, BasicEnemy>("enemies/Barrel", SpecialEnemyType.barrel);

	[Fact]
	public void AChipmunkBarrelTouched_EachBarrelTheHeroReachesLaunchesHimUpAndOn() =>
		BarrelsLaunchTheHero<MainCharStateChipmunk2, EnemyBarrel>("enemies/EnemyBarrel", SpecialEnemyType.barrel2);

	/// <summary>
	/// The barrel holds its height while the hero leaves it, then falls; when the special ends,
	/// the barrels drop away.
	/// </summary>
	static void BarrelsLaunchTheHero<S, E>(string path, SpecialEnemyType effect) where S : MainCharState where E : BasicEnemy
	{
		MainChar hero = Run();
		BarrelBonus art = Prefab<BarrelBonus>("MainCharEffects/BarrelBonus", typeof(FakeCollider));
		art.colIdentity = "barrel";
		art.gameObject.layer = 10;
		art.GetComponent<FakeCollider>().radius = 60;
		var heard = new List<string>();
		GameMaster.caller.Listen("UnBarrel", () => heard.Add("unBarrel"));

		Touch<S, E>(path, effect);
		var reached = new List<Component>();
		BarrelBonus barrel = Reach<BarrelBonus>(reached);
		Host.Step();
		Assert.True(hero.vY >= 25 + GummyStats.barrelVertical * 0.9f);
		Host.Step();
		float height = barrel.y;
		Host.Step(5);
		Assert.Equal(height, barrel.y);
		Host.Step(7);
		Assert.True(barrel.y < height);

		// The next barrels come; each throws him, the last one reached ends the special.
		while (!barrel.lastBarrel)
		{
			barrel = Reach<BarrelBonus>(reached);
			Host.Step();
			Assert.True(hero.vY >= 25 + GummyStats.barrelVertical * 0.9f);
		}
		Assert.True(reached.Count > 1);
		BackToNormal(1);
		Assert.Equal(new[] { "unBarrel" }, heard);
	}

	/// <summary>The next one the state brings comes to the hero from ahead; he reaches it once it can be touched.</summary>
	static T Reach<T>(List<Component> reached) where T : Component
	{
		MainChar hero = MainChar.instance;
		T next = null;
		Host.Step();
		Assert.True(Host.StepUntil(() => (next = Object.FindObjectsOfType<T>().FirstOrDefault(o => !reached.Contains(o) && o.GetComponent<Base>().col.enabled
			&& o.transform.position.x > hero.transform.position.x - 100)) != null, 30));
		reached.Add(next);
		next.transform.position = hero.transform.position;
		return next;
	}

	[Fact]
	public void AChipmunkTouched_ACrateTheHeroReachesThrowsHimUpAndEscortsHimAsARocketThatFallsWhenTheSpecialEnds()
	{
		MainChar hero = Run();
		Prefab<CrateForChipmunkBonus>("MainCharEffects/CrateForChipmunkBonus", typeof(FakeCollider)).gameObject.layer = 10;
		Prefab<ChipmunkCrateGot>("MainCharEffects/ChipmunkCrateGot", typeof(FakeCollider));
		ChipmunkBonus art = Prefab<ChipmunkBonus>("MainCharEffects/ChipmunkBonus", typeof(FakeCollider));
		art.colIdentity = "barrelChipmunk";
		art.gameObject.layer = 10;
		art.GetComponent<FakeCollider>().radius = 60;
		var heard = new List<string>();
		GameMaster.caller.Listen("ChipmunkFinished", () => heard.Add("finished"));

		Touch<MainCharStateChipmunk, EnemyChipmunk>("enemies/Chipmunk", SpecialEnemyType.chipmunk);
		var reached = new List<Component>();
		CrateForChipmunkBonus crate = Reach<CrateForChipmunkBonus>(reached);
		Host.Step();
		Assert.True(hero.vY >= 20 && crate.transform.parent == Puppet.pooledGOs);
		ChipmunkCrateGot rocket = Object.FindObjectOfType<ChipmunkCrateGot>();
		Assert.Equal(0, rocket.order);
		// It falls in behind the hero.
		Assert.True(Host.StepUntil(() => Mathf.Abs(rocket.transform.position.x - hero.transform.position.x + 130) < 30, 200));

		// The barrels come; each throws him, the last one reached ends the special.
		ChipmunkBonus barrel;
		do
		{
			barrel = Reach<ChipmunkBonus>(reached);
			Host.Step();
			Assert.True(hero.vY >= 25 + GummyStats.barrelVertical * 0.9f);
		}
		while (!barrel.lastBarrel);
		BackToNormal(1);
		Assert.Equal(new[] { "finished" }, heard);
		Assert.True(Host.StepUntil(() => rocket.transform.parent == Puppet.pooledGOs, 120));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AManboyTouchedSpillsTheTotemsGems_TheHeroTakesThemToTheTotemTheThirdLightsItUpAndTheNextDoorBlowsThemAway()
	{
		MainChar hero = Run();
		Prefab<ManboyLog>("MainCharEffects/ManboyLog");
		Prefab<ManboyTotemProgress>("enemies/ManboyTotemProgress", typeof(BlackToWhiteShaderManager));
		ManboySpilledItem gemArt = Prefab<ManboySpilledItem>("enemies/ManboySpilledItem", typeof(FakeCollider), typeof(BlackToWhiteShaderManager));
		gemArt.colIdentity = "manboyTotem";
		gemArt.gameObject.layer = 10;
		gemArt.GetComponent<FakeCollider>().radius = 40;
		foreach (string kind in new[] { "Minor", "Important" })
		{
			BasicSimpleEntity diamondArt = Prefab<BasicSimpleEntity>("MainCharEffects/ManboyBonus" + kind, typeof(FakeCollider));
			diamondArt.gameObject.AddComponent<ManboyBonus>();
			diamondArt.colIdentity = "manboy" + kind;
			diamondArt.gameObject.layer = 10;
			diamondArt.GetComponent<FakeCollider>().radius = 40;
		}
		var heard = new List<string>();
		GameMaster.caller.Listen("beginFlash", () => heard.Add("begin"));
		GameMaster.caller.Listen("finishFlash", () => heard.Add("finish"));

		Touch<MainCharStateManboy, EnemyManboy>("enemies/Manboy", SpecialEnemyType.manboy);
		ManboySpilledItem[] gems = Object.FindObjectsOfType<ManboySpilledItem>();
		Assert.Equal(3, gems.Length);
		foreach (ManboySpilledItem gem in gems)
		{
			// The hero reaches each gem once it can be taken.
			Assert.True(Host.StepUntil(() => gem.col.enabled, 10));
			gem.transform.position = hero.transform.position;
			Host.Step(40);
		}
		for (int i = 0; i < 3; i++)
		{
			Assert.Single(gems, g => g.transform.parent == ManboyLog.instance.myTotem.transform.Find("anchor" + i));
		}
		Assert.Equal(new[] { "begin" }, heard);

		// Diamonds come on the log's way: one taken pays through the state and flashes the lit totem.
		long cash = GameMaster.playerStats.killMoney;
		var reached = new List<Component>();
		while (Reach<ManboyBonus>(reached).GetComponent<Base>().colIdentity != "manboyMinor")
		{
			Host.Step();
		}
		Host.Step();
		Assert.True(ManboyLog.instance.myTotem.transform.localScale.x > 1);
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney >= cash + (long)GummyStats.manboyCashMinor, 60));

		// The gems stay on the totem till the next door blows up.
		ThroughTheFirstDoor(hero);
		Assert.All(gems, g => Assert.Same(Puppet.pooledGOs, g.transform.parent));

		BackToNormal(600);
		Assert.Equal(new[] { "begin", "finish" }, heard);
	}

	[Fact]
	public void TheFlappySpawnerSendsFourGates_GrabbingThemAllWinsAndSendsTheVeryLastGate()
	{
		Run().generalSpeed = 30;
		Prefab<FlappySpawner>("enemies/FlappySpawner", typeof(FakeCollider));
		// Bags: nothing flies off a grabbed one.
		Prefab<FlappyGate>("enemies/FlappyGate", typeof(FakeCollider)).victimPrefab = null;
		Prefab<FlappyGate>("enemies/FlappyGateLast", typeof(FakeCollider)).victimPrefab = null;
		var heard = new List<string>();
		GameMaster.caller.Listen("SuccessFlappyGame", () => heard.Add("success"));
		GameMaster.caller.Listen("FailedFlappyGame", () => heard.Add("failed"));

		FlappySpawner spawner = Puppet.instantiate("enemies/FlappySpawner", new Vector3(1500, 500, 0)).GetComponent<FlappySpawner>();
		var grabbed = new List<FlappyGate>();
		Assert.True(Host.StepUntil(() =>
		{
			foreach (FlappyGate gate in Object.FindObjectsOfType<FlappyGate>())
			{
				if (!grabbed.Contains(gate) && !gate.isDead)
				{
					grabbed.Add(gate);
					gate.getSmashed();
				}
			}
			return grabbed.Count == 4;
		}, 60 * 5));
		Assert.True(grabbed[3].isLast && !grabbed[2].isLast);
		Assert.Equal(new[] { "success" }, heard);

		Assert.True(Host.StepUntil(() => spawner.transform.parent == Puppet.pooledGOs, 30));
		Assert.Contains(Object.FindObjectsOfType<FlappyGate>(), g => g.isVeryLast && !g.isDead);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AChiliBombSavesTheHeroOnce_ItHomesIntoHimAndTheRunGoesOnTillHeStopsAgain()
	{
		MainChar hero = Run(1, () =>
		{
			// The bomb goes on in the run's held-apart state, as its puppet is set in its art.
			Puppet art = Prefab<ChiliBomb>("MainCharEffects/ChiliBomb", typeof(Puppet)).GetComponent<Puppet>();
			art.activeState = GameState.Multi;
			art.activeStates = new[] { GameState.Play, GameState.PlayAlternative };
		});
		ChiliBomb bomb = Object.FindObjectOfType<ChiliBomb>();
		Host.Step(60);
		Assert.True(Vector2.Distance(bomb.transform.position, hero.transform.position) < 300);

		hero.generalSpeed = 5;
		Assert.True(Host.StepUntil(() => PuppetMaster.gameState == GameState.PlayAlternative, 600));
		Assert.True(Host.StepUntil(() => bomb.transform.parent == Puppet.pooledGOs, 60 * 5));
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.Equal(0, (int)SaveObject.Get<Progress>().chiliBomb);
		Assert.False(GameMaster.caller.Echo("isThereAChiliHere"));
		Host.Step(30);
		Assert.True(hero.generalSpeed > 10 && !hero.debriefing);

		hero.generalSpeed = 5;
		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 20));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheAdGummyTouchedInAStrongerSpecialLeavesAPinataWithTheHero_AtTheRunsEndItAsksToBeOpenedAndTheAdGivesIt()
	{
		MainChar hero = Run();
		Prefab<Pinata>("MainCharEffects/PinataLikeCashbag", typeof(Puppet));
		Touch<MainCharStatePogo, EnemyPogo>("enemies/Pogo", SpecialEnemyType.pogo, 5);
		// The ad gummy, met in the pogo: the pinata comes along instead.
		EnemyPinata gummy = Prefab<EnemyPinata>("enemies/AdGummy", typeof(FakeCollider));
		gummy.gameObject.layer = 10;
		gummy.GetComponent<FakeCollider>().radius = 60;
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > 100, 300));
		Puppet.instantiate("enemies/AdGummy", hero.transform.position);
		Assert.True(Host.StepUntil(() => Object.FindObjectOfType<Pinata>() != null, 5));
		Pinata pinata = Object.FindObjectOfType<Pinata>();
		Assert.IsType<MainCharStatePogo>(hero.currentState);
		Host.Step(60);
		// It keeps up with him, a little behind as he falls.
		Assert.True(Mathf.Abs(pinata.transform.position.x - hero.transform.position.x) < 300);

		hero.generalSpeed = 5;
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("pop_pinataAsk"), 60 * 30));
		Assert.Equal(5, pinata.gameObject.layer);
		// The ask's rewarded ad, played through, gives the pinata to open.
		FPI.inst.afterAdCallback();
		Assert.Equal(1, (int)SaveObject.Get<KongStats>().nP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwoSpecialsTouchedInOneFrame_TheHigherPriorityOneIsTheStateAndTheOnlyOneBegun()
	{
		Run();
		Coming<EnemyDrill>("enemies/Drill", SpecialEnemyType.drill);
		MainChar hero = Coming<BasicEnemy>("enemies/Barrel", SpecialEnemyType.barrel, 2);
		// The drill, put last, is met first.
		Puppet.instantiate("enemies/Barrel", hero.transform.position);
		Puppet.instantiate("enemies/Drill", hero.transform.position);
		Assert.True(Host.StepUntil(() => !(hero.currentState is MainCharStateNormal), 5));
		Host.Step();
		Assert.IsType<MainCharStateBarrel>(hero.currentState);
		Assert.Equal(new[] { "touchAnySpecial", "inSpecialBegin" }, missions);
		Assert.Empty(Host.errors);
	}
}
