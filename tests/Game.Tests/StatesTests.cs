using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero's special states, each in a run started as RunTests starts it: the special enemy that
/// gives the state comes from its prefab and is touched, the state runs its rule and hands back.
/// </summary>
public class StatesTests : LaunchTest, System.IDisposable
{
	readonly List<string> heard = new List<string>();

	public StatesTests()
	{
		// As a new process finds them: no state left, no listeners of the last test's objects.
		MainCharState.lastState = null;
		PuppetMaster.gameCaller.Destroy();
	}

	/// <summary>The state the hero was left in goes with the process.</summary>
	public new void Dispose()
	{
		MainCharState.lastState = null;
		base.Dispose();
	}

	/// <summary>A run as RunTests starts it (launched, played, the tap that launches the hero), the missions heard.</summary>
	MainChar Run(params string[] missionCalls)
	{
		ToBlackPage();
		foreach (string call in missionCalls.Concat(new[] { "touchAnySpecial", "specialFinished", "noMoreSpecial" }))
		{
			MissionMaster2.caller.Listen(call, () => heard.Add(call));
		}
		Play(() =>
		{
			owned?.Invoke();
			Prefab("MainChar/burritoBison", 80);
			Prefab("enemies/01_base/basic1", 60);
		});
		Host.Step(5);
		Tap();
		Host.Step(20);
		// The sparkle the wizard states hold up is a pooled particler.
		Resources.Load<GameObject>("enemies/99_misc/sparkleWizardParticler").AddComponent<Puppet>();
		return MainChar.instance;
	}

	/// <summary>What the save owns, and the prefabs hold, before the run's level is made.</summary>
	System.Action owned;

	/// <summary>The special enemy from its prefab (its class, special and collider as the prefab holds them), met by the hero.</summary>
	static T Touch<T>(string path, SpecialEnemyType effect, int priority = 5) where T : BasicEnemy
	{
		T enemy = Prefab(path, 80).AddComponent<T>();
		enemy.specialEffect = effect;
		enemy.priority = priority;
		MainChar hero = MainChar.instance;
		T made = Puppet.instantiate(path, hero.transform.position).GetComponent<T>();
		hero.EnterSpecial(made);
		return made;
	}

	/// <summary>The prefab's collider, as the content would have it, on the enemies' layer.</summary>
	static GameObject Prefab(string path, float radius)
	{
		GameObject prefab = Collider(path, radius);
		prefab.layer = 10;
		return prefab;
	}

	/// <summary>Steps until the hero is back in the normal state.</summary>
	static void BackToNormal(MainChar hero, int frames)
	{
		Assert.True(Host.StepUntil(() => hero.currentState is MainCharStateNormal, frames));
		Host.Step(3);
		Assert.True(hero.inNormalState);
	}

	void AssertHeard(params string[] calls)
	{
		foreach (string call in calls)
		{
			Assert.Contains(call, heard);
		}
	}

	[Fact]
	public void TheDrillRidesTheWormUnderground_EatsMolesForSpeedAndSurfacesBackToNormal()
	{
		MainChar hero = Run("inWormageddon", "belowGround", "outWormageddon");
		Prefab("enemies/DrillMole", 60).AddComponent<Mole>().specialEffect = SpecialEnemyType.mole;
		Prefab("enemies/DrillGoldenMole", 60).AddComponent<Mole>().specialEffect = SpecialEnemyType.goldenMole;
		Touch<EnemyDrill>("enemies/Drill", SpecialEnemyType.drill);
		Assert.IsType<MainCharStateDrill>(hero.currentState);
		Worm worm = Object.FindObjectsOfType<Worm>().Single();
		Assert.Same(hero.transform, worm.toFollow);

		var eaten = new List<Mole>();
		float speed = 0;
		Assert.True(Host.StepUntil(() =>
		{
			Mole next = Object.FindObjectsOfType<Mole>().Where(m => !m.isDead && m.x > hero.x).OrderBy(m => m.x).FirstOrDefault();
			if (next && hero.y > next.y) Host.Touch(new Vector2(Screen.width / 2, Screen.height / 2)); else Host.Release();
			eaten.AddRange(Object.FindObjectsOfType<Mole>().Where(m => m.isDead && !eaten.Contains(m)));
			if (eaten.Count > 0)
			{
				return true;
			}
			speed = hero.generalSpeed;
			return false;
		}, 400));
		Host.Release();
		Assert.True(hero.generalSpeed > speed);
		BackToNormal(hero, 600);
		AssertHeard("touchAnySpecial", "inWormageddon", "belowGround", "outWormageddon", "specialFinished", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheDupliDogSpawnsADogOnEachLandingAndSpeedsUp_ThenHandsBack()
	{
		MainChar hero = Run("inHunnyPotter", "duplicatedDog");
		// Its art holds the colours its splurt takes.
		Prefab("enemies/DupliDogDog", 60).AddComponent<DupliDogDog>().colors = new[] { Color.white };
		Touch<BasicEnemy>("enemies/DupliDog", SpecialEnemyType.dupliDog);
		Assert.IsType<MainCharStateDupliDog>(hero.currentState);
		float speed = hero.generalSpeed;

		Assert.True(Host.StepUntil(() => Object.FindObjectsOfType<DupliDogDog>().Length > 0, 300));
		Assert.True(hero.generalSpeed > speed);

		// A door met: the state's door rule blows the dogs there, then it hands back.
		GameMaster.caller.Listen("finishDogsNow", () => heard.Add("finishDogsNow"));
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() =>
		{
			hero.generalSpeed = 150;
			return hero.inDoor2;
		}, 300));
		Assert.Contains("finishDogsNow", heard);
		BackToNormal(hero, 60);
		AssertHeard("touchAnySpecial", "inHunnyPotter", "duplicatedDog", "specialFinished", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFlappyWizardFlapsOnEachTapAfterItsChest_ThreeHitsOpenItForItsCashThenHandsBack()
	{
		MainChar hero = Run("inGumdalf", "gumdalfSuccess", "outGumdalf");
		Prefab("enemies/FlappyChest", 80).AddComponent<FlappyChest>();
		Touch<EnemyFlappy>("enemies/Flappy", SpecialEnemyType.flappy);
		Assert.IsType<MainCharStateFlappy>(hero.currentState);
		FlappyChest chest = Object.FindObjectsOfType<FlappyChest>().Single();

		Assert.True(Host.StepUntil(() => MainCharState.canControl && hero.vY < 20, 120));
		Tap();
		Host.Step();
		Assert.True(hero.vY > 20);
		long money = GameMaster.playerStats.killMoney;
		Assert.True(Host.StepUntil(() =>
		{
			// The flap (now, later or none) that meets it nearest.
			BasicEnemy[] target = { chest };
			if (Enumerable.Range(-1, 20).OrderBy(at => Nearest(hero, target, c => c.vX, at, 28, 0.4f, 1)).First() == 0)
			{
				Tap();
			}
			return heard.Contains("gumdalfSuccess") || !(hero.currentState is MainCharStateFlappy);
		}, 60 * 20));
		Assert.Contains("gumdalfSuccess", heard);
		BackToNormal(hero, 120);
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney > money, 120));
		AssertHeard("touchAnySpecial", "inGumdalf", "outGumdalf", "specialFinished", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGenieDealsThreeCardsAndFliesWhileHeld_ACardTouchedPaysAndHandsBack()
	{
		MainChar hero = Run();
		Prefab("enemies/GenieCard", 80).AddComponent<GenieCard>();
		Touch<BasicEnemy>("enemies/Genie", SpecialEnemyType.genie);
		Assert.IsType<MainCharStateGenie>(hero.currentState);
		GenieCard[] cards = Object.FindObjectsOfType<GenieCard>();
		Assert.Equal(3, cards.Length);

		Host.Step(15);
		float vY = hero.vY;
		Host.Touch(new Vector2(Screen.width / 2, Screen.height / 2));
		Host.Step(10);
		Host.Release();
		Assert.True(hero.vY > vY);
		long money = GameMaster.playerStats.killMoney;
		SaveObject.Get<Progress>().cashFilled = 5;
		hero.EnterSpecial(cards[0]);
		Assert.IsType<MainCharStateNormal>(hero.currentState);
		// At the cash-filled gummy's fifth level it pays more than the fourth's best card
		// (ten times its 90 000).
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney - money > 900000, 260));
		AssertHeard("touchAnySpecial", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheHoneyPotRollsUpTheGummiesItMeetsForTheirCash_ThenHandsBack()
	{
		MainChar hero = Run("inHunnyPotter", "outHunnyPotter");
		Touch<BasicEnemy>("enemies/HoneyPot", SpecialEnemyType.honeyPot);
		Assert.IsType<MainCharStateHoneyPot>(hero.currentState);
		Host.Step(2);
		long money = GameMaster.playerStats.killMoney;
		Resources.Load<GameObject>("enemies/01_base/basic1").GetComponent<BasicEnemy>().cashToGive = 10;
		BasicEnemy gummy = Puppet.instantiate("enemies/01_base/basic1", hero.transform.position).GetComponent<BasicEnemy>();

		Assert.True(Host.StepUntil(() => gummy.isDead, 10));
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney > money, 60));
		Assert.Contains(Object.FindObjectsOfType<EnemyVictim>(), v => v.transform.IsChildOf(hero.transform.parent));
		BackToNormal(hero, 60 * 30);
		AssertHeard("touchAnySpecial", "inHunnyPotter", "outHunnyPotter", "specialFinished", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFireworkClimbsOnItsThrustThenBurstsForABoostBackToNormal()
	{
		MainChar hero = Run("inFlare");
		Touch<BasicEnemy>("enemies/01_base/jetpacker", SpecialEnemyType.balloon);
		Assert.IsType<MainCharStateFirework>(hero.currentState);
		float y = hero.y;
		float speed = hero.generalSpeed;

		BackToNormal(hero, 120);
		Assert.True(hero.y > y + 300);
		Assert.True(hero.generalSpeed > speed && hero.vY > 0);
		Assert.Single(Object.FindObjectsOfType<Explosion>());
		AssertHeard("touchAnySpecial", "inFlare", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BiancaFlapsAfterTheCartForItsKisses_CaughtSheGivesTheCartsBoostThenHandsBack()
	{
		// Her kisses fly at random: a seeded run the flaps below get through.
		Random.InitState(3);
		MainChar hero = Run("inGumdalf", "gumdalfSuccess", "outGumdalf");
		Prefab("enemies/BiancaChased", 80).AddComponent<BiancaChased>();
		Prefab("enemies/BiancaFirstKiss", 30).AddComponent<BiancaFirstKiss>();
		Prefab("enemies/BiancaKiss", 30).AddComponent<BiancaKiss>();
		Touch<EnemyBianca>("enemies/Bianca", SpecialEnemyType.bianca);
		Assert.IsType<MainCharStateBianca>(hero.currentState);
		Host.Step();
		BiancaChased bianca = BiancaChased.instance;
		Assert.NotNull(bianca);

		Assert.True(Host.StepUntil(() =>
		{
			// Flaps after her, but not into a kiss: the other move is taken if it passes clear.
			BiancaKiss[] kisses = Object.FindObjectsOfType<BiancaKiss>().Where(k => !k.isDead).ToArray();
			bool flap = hero.vY < 0 && hero.y < bianca.y;
			System.Func<BasicEnemy, float> pace = k => k.vX - GameHelper.instance.generalSpeed;
			if (Nearest(hero, kisses, pace, flap ? 0 : -1, 21, 0.18f, 0.98f) < 120)
			{
				// Else the flap (now, later or none) that passes the kisses widest.
				flap = Enumerable.Range(-1, 20).OrderByDescending(at => Nearest(hero, kisses, pace, at, 21, 0.18f, 0.98f)).First() == 0;
			}
			if (flap)
			{
				Tap();
			}
			return heard.Contains("gumdalfSuccess") || !(hero.currentState is MainCharStateBianca);
		}, 60 * 8));
		Assert.NotEmpty(Object.FindObjectsOfType<BiancaFirstKiss>());
		Assert.Contains("gumdalfSuccess", heard);
		float speed = hero.generalSpeed;
		BackToNormal(hero, 200);
		Assert.True(hero.generalSpeed > speed);
		AssertHeard("touchAnySpecial", "inGumdalf", "outGumdalf", "specialFinished", "noMoreSpecial");
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// How near others (at their pace on screen) come to the hero in the next frames, flapping at a frame (-1: not) up to
	/// a speed, under his gravity, the state's pull and its drag.
	/// </summary>
	static float Nearest(MainChar hero, BasicEnemy[] others, System.Func<BasicEnemy, float> pace, int flapAt, float flap, float pull, float drag)
	{
		float y = hero.y, vY = hero.vY, near = float.MaxValue;
		for (int i = 0; i < 30; i++)
		{
			foreach (BasicEnemy other in others)
			{
				near = Mathf.Min(near, new Vector2(other.x + pace(other) * i - hero.x, other.y - y).magnitude);
			}
			vY = i == flapAt ? flap : (vY - hero.gravity - pull) * drag;
			y += vY;
		}
		return near;
	}

	[Fact]
	public void TheCookinatorOwnedComesOnceInARun_ItCatchesTheLogThrownAtItOnATap_ThenHandsBack()
	{
		owned = () =>
		{
			SaveObject.Get<Progress>().kirbyLevel = 1;
			BasicEnemy art = Prefab("enemies/Kirby", 80).AddComponent<BasicEnemy>();
			art.specialEffect = SpecialEnemyType.kirby;
			art.priority = 5;
		};
		MainChar hero = Run("baybeeLogCutForMission", "baybeeFinish");
		Prefab("enemies/KirbyToCatch", 30).AddComponent<KirbyToCatch>();
		// The run's spawner of it rolls each frame, with its odds; the hero meets what it sends.
		SpecialSpawner spawner = GameHelper.instance.currentLevel.specialSpawns.Single(s => s.path == "enemies/Kirby");
		BasicEnemy kirby = null;
		Assert.True(Host.StepUntil(() =>
		{
			spawner.distForNextSpawn = GameHelper.instance.specialSpawnDistance - spawner.lastSpawn;
			kirby = Object.FindObjectsOfType<BasicEnemy>().FirstOrDefault(e => e.specialEffect == SpecialEnemyType.kirby);
			return kirby != null;
		}, 60));
		kirby.transform.position = hero.transform.position;
		Assert.True(Host.StepUntil(() => hero.currentState is MainCharStateKirby, 5));
		Host.Step(45);

		// A log from the thrower behind the hero.
		KirbyToCatch log = Puppet.instantiate("enemies/KirbyToCatch", hero.transform.position + new Vector3(-400, 0, 0)).GetComponent<KirbyToCatch>();
		Assert.True(Host.StepUntil(() => log.x > hero.x - 60, 60));
		Tap();
		Host.Step();
		Assert.Contains("baybeeLogCutForMission", heard);
		Assert.Same(Puppet.pooledGOs, log.transform.parent);
		BackToNormal(hero, 60 * 30);
		AssertHeard("touchAnySpecial", "baybeeFinish", "noMoreSpecial");
		// Once a run: its spawner's rolls send no other.
		for (int i = 0; i < 10; i++)
		{
			spawner.distForNextSpawn = GameHelper.instance.specialSpawnDistance - spawner.lastSpawn;
			Assert.False(spawner.updateSpawn());
		}
		// Its debrief counts the logs caught.
		Assert.True(Host.StepUntil(() => UI.Get<TMPro.TextMeshPro>("youPlaceScore").text == "SCORE: 1", 60 * 5));
		Assert.Contains("sc_BaybeeDebrief", Launch.PagesShown());
		// Its continue ends it: the hero, back on the game's layer, is thrown up and followed again.
		Assert.True(Host.StepUntil(() => UI.Get("tapToContinueBaybee").gameObject.activeSelf, 60 * 5));
		Assert.Equal(5, hero.gameObject.layer);
		Vector3 camera = Cameraman.inst.transform.position;
		FPI.inst.EndBaybeeDebrief(null);
		Host.Step();
		Assert.Equal(0, hero.gameObject.layer);
		Assert.True(hero.vY >= 10);
		Assert.NotEqual(camera, Cameraman.inst.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheEndingBouncesUpLandsAndSlidesToThePedestal_ItsClosingSceneEndsTheStory()
	{
		MainChar hero = Run();
		// The pedestal holds the bag's clip and its burst.
		Transform pedestal = Resources.Load<GameObject>("Backgrounds/Environment6Pedestal").transform;
		pedestal.Find("bag").gameObject.AddComponent<MovieClip>();
		pedestal.Find("boom").gameObject.AddComponent<ParticleSystem>();
		GameHelper.instance.isEnding = true;
		hero.currentState = new MainCharStateEnding();
		Assert.True(hero.vY >= 60);

		Assert.True(Host.StepUntil(() => hero.generalSpeed == 0, 60 * 60));
		Assert.True(GameHelper.instance.bag.position.x > hero.transform.position.x);
		Assert.True(Host.StepUntil(() => SaveObject.Get<Progress>().reachedBag, 120));
		Host.Step(60);
		CharForEnding[] allies = Object.FindObjectsOfType<CharForEnding>();
		Assert.Equal(2, allies.Length);
		Assert.All(allies, ally => Assert.True(ally.transform.position.x > hero.transform.position.x));
		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 5));
		Assert.Contains(SpecialEvent.FinishedGame, GameMaster.playerStats.specialEvents);
		Assert.Empty(Host.errors);
	}
}
