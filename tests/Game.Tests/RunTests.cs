/*
 * Plays runs on the level from the launch and checks the flight, stomps, gummies, doors, pause and
 * restart, and the debrief's coins. Tests start at the black page and launch with Tap. They steer
 * the hero either by forcing his speed and vertical speed each step or by placing enemies beside
 * him with Puppet.instantiate. LandOnAGummy checks that a landing pays a gummy's money, and
 * WillMeet times a stomp against an enemy ahead.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : LaunchTest
{
	[Fact]
	public void ARunLaunchesTheHeroWhoFliesStompsAGummyEarnsCashAndEndsIntoTheDebrief()
	{
		ToBlackPage();
		MainChar hero = Play();
		Host.Step(5);
		Assert.Equal(0, hero.generalSpeed);

		Tap();
		Host.Step();
		// One step after the tap he moves forward and up; 20 steps later the distance is past 1000
		// and he is above -400.
		Assert.True(hero.generalSpeed > 0 && hero.vY > 0);
		Host.Step(20);
		Assert.True(GameHelper.instance.distance > 1000 && hero.y > -400);

		BasicEnemy stomped = null;
		// Each step picks a live enemy below the hero that WillMeet says a stomp would reach now.
		// If he is not stomping and is above -400, it taps, waits up to 30 steps for the stomp to
		// end and keeps the target only if it died. The BasicEnemy returned counts as true through
		// Unity's object-to-bool conversion.
		Assert.True(Host.StepUntil(() =>
		{
			BasicEnemy target = Object.FindObjectsOfType<BasicEnemy>().FirstOrDefault(e => !e.isDead && e.y < hero.y && WillMeet(hero, e));
			if (target && !hero.stomping && hero.y > -400)
			{
				Tap();
				Host.Step();
				Host.StepUntil(() => !hero.stomping, 30);
				stomped = target.isDead ? target : null;
			}
			return stomped;
		}, 600));
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney > 0, 60));

		Assert.True(Host.StepUntil(() => hero.debriefing, 60 * 60));
		Assert.True(hero.isDead && hero.generalSpeed == 0 && hero.y == hero.floorY);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(150f, true)]
	[InlineData(30f, false)]
	public void AtTheFirstDoorAFastHeroBreaksThroughForItsMoneyAndASlowOneStopsThere(float speed, bool through)
	{
		ToBlackPage();
		SaveObject.Get<Progress>().chiliBomb = 0;
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		MainChar hero = MainChar.instance;
		Tap();
		Host.Step(2);
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() => Door.inst != null, 10));
		Door door = Door.inst;

		// Speed is forced each step until the hero is in the door. At 150 he breaks it, one door
		// is counted and he earns at least its money; at 30 he dies short of its far edge,
		// stopped, into the debrief.
		Assert.True(Host.StepUntil(() =>
		{
			if (hero.inDoor2)
			{
				return true;
			}
			hero.generalSpeed = speed;
			hero.vY = 0;
			return false;
		}, 600));
		Assert.True(Host.StepUntil(() => hero.debriefing || LevelEventMonitor.numDoors == 1, 600));
		Assert.Equal(through, LevelEventMonitor.numDoors == 1);
		Assert.Equal(through, !hero.isDead);
		if (through)
		{
			Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney >= door.money, 120));
		}
		else
		{
			Assert.True(hero.x < door.x + door.width && hero.generalSpeed == 0 && hero.debriefing);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PastTheFirstDoorTheLevelIsAtItsNextStep_GummiesComeAgain_AndTheNextDoorIsTheSecondAtItsStrength()
	{
		ToBlackPage();
		SaveObject.Get<Progress>().chiliBomb = 0;
		MainChar hero = Play();
		Tap();
		Host.Step(2);
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() =>
		{
			// A speed of 150 takes him through the first door, then 60 after it; the loop ends
			// once a door is counted and he has left door mode.
			hero.generalSpeed = LevelEventMonitor.numDoors == 0 ? 150 : 60;
			hero.vY = 0;
			return LevelEventMonitor.numDoors == 1 && !hero.inDoorMode;
		}, 600));
		Assert.Equal(1, GameHelper.instance.currentStep);
		// This predicate never returns true, so it holds speed 60 for the full 30 steps, and its
		// result is not asserted.
		Host.StepUntil(() => { hero.generalSpeed = 60; hero.vY = 0; return false; }, 30);
		Assert.True(Host.StepUntil(() =>
		{
			hero.generalSpeed = 60;
			hero.vY = 0;
			return Object.FindObjectsOfType<BasicEnemy>().Any(e => !e.isDead && e.x > 1000);
		}, 120));

		GameHelper.instance.distance = Level1.dLvl2 - 4000;
		Assert.True(Host.StepUntil(() => Door.inst != null && Door.inst.name.StartsWith("Door2"), 300));
		Assert.Equal(85, Door.inst.forceToHave);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BoughtStrengthBreaksTheFirstDoorAtASpeedBelowItsForce()
	{
		ToBlackPage();
		SaveObject.Get<Progress>().chiliBomb = 0;
		// strength 3 lets a speed of 40 break a first door whose force is above 40; the speed is
		// forced only while the hero lives.
		SaveObject.Get<Progress>().strength = 3;
		MainChar hero = Play();
		Tap();
		Host.Step(2);
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() => Door.inst != null, 10));
		Assert.True(Door.inst.forceToHave > 40);
		Assert.True(Host.StepUntil(() =>
		{
			if (!hero.isDead)
			{
				hero.generalSpeed = 40;
				hero.vY = 0;
			}
			return hero.debriefing || LevelEventMonitor.numDoors == 1;
		}, 600));
		Assert.Equal(1, LevelEventMonitor.numDoors);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGummyLandedOnPaysItsStagesMoney_AStompsBlastPaysTheGummiesItKills_AndTheStompBouncesHigh()
	{
		ToBlackPage();
		MainChar hero = Play();
		Tap();
		LandOnAGummy(hero);

		// A stomp lands beside three gummies: its blast kills them for their money, the hero bounces off it.
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y < 300, 300));
		Tap();
		Assert.True(Host.StepUntil(() => hero.stomping && hero.y < hero.floorY + 100, 30));
		// Three basic gummies are put on the ground at y -610, at 100, 130 and 160 behind him,
		// just before the stomp lands.
		var near = Enumerable.Range(0, 3).Select(i => Puppet.instantiate("enemies/01_base/basic1", new Vector3(hero.x - 100 - 30 * i, -610, 0)).GetComponent<BasicEnemy>()).ToList();
		long money = GameMaster.playerStats.killMoney;
		Assert.True(Host.StepUntil(() => near.All(e => e.isDead), 10));
		// The blast kills all three within 10 steps, bounces him with vY of at least 30, and pays
		// at least three times groundGummyMoney within 60 steps.
		Assert.True(hero.vY >= 30);
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney - money >= 3 * FieldStats.groundGummyMoney, 60));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AStompBesideAJellyRogerKillsItOnce()
	{
		ToBlackPage();
		int killed = 0;
		// The listener counts jellyRogerKilled events: one stomp beside one jelly roger must raise
		// exactly one, even after 10 more steps.
		MissionMaster2.caller.Listen("jellyRogerKilled", () => killed++);
		MainChar hero = Play(() =>
		{
			// The explosiveWalker prefab gets Collider(…, 60), layer 10 and an EnemyExploder
			// marked as a ground explosive.
			EnemyExploder roger = Collider("enemies/01_base/explosiveWalker", 60).AddComponent<EnemyExploder>();
			roger.gameObject.layer = 10;
			roger.isGroundEnemy = true;
			roger.specialEffect = SpecialEnemyType.explosive;
		});
		Tap();
		Assert.True(Host.StepUntil(() => hero.y > 300, 120));
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y < 300, 300));
		Tap();
		Assert.True(Host.StepUntil(() => hero.stomping && hero.y < hero.floorY + 100, 30));
		BasicEnemy jelly = Puppet.instantiate("enemies/01_base/explosiveWalker", new Vector3(hero.x - 100, -610, 0)).GetComponent<BasicEnemy>();
		Assert.True(Host.StepUntil(() => jelly.isDead, 10));
		Host.Step(10);
		Assert.Equal(1, killed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheExamplePlaysARunThatStompsAndEarnsCashIntoTheDebriefWithoutAnError()
	{
		Assert.Equal(0, Program.Main(new string[0]));
		Assert.True(GameMaster.playerStats.killMoney > 0);
	}

	[Fact]
	public void APausedRunHoldsTheHeroWhereHeIsAndResumingItCarriesOn()
	{
		ToBlackPage();
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		MainChar hero = MainChar.instance;
		Tap();
		Host.Step(10);

		GameMaster.Pause();
		long distance = GameHelper.instance.distance;
		float y = hero.y;
		Host.Step(30);
		// For 30 paused steps the state is Paused and the distance and height do not change; after
		// Resume they move again.
		Assert.Equal(GameState.Paused, PuppetMaster.gameState);
		Assert.Equal(distance, GameHelper.instance.distance);
		Assert.Equal(y, hero.y);

		GameMaster.Resume();
		Host.Step(10);
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.True(GameHelper.instance.distance > distance);

		// Later in the same run, a second pause holds him too.
		Host.Step(80);
		GameMaster.Pause();
		distance = GameHelper.instance.distance;
		y = hero.y;
		Host.Step(30);
		Assert.Equal(distance, GameHelper.instance.distance);
		Assert.Equal(y, hero.y);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RestartFromAPausedRunEndsItAndANewRunWaitsInTheRing()
	{
		ToBlackPage();
		MainChar hero = Play();
		Tap();
		Host.Step(10);
		GameMaster.Pause();
		bool ended = false;
		MissionMaster2.caller.Listen("runEndResetTrigger", () => ended = true);

		GameMaster.Restart();
		// Restart raises runEndResetTrigger before any step is taken, and a new hero then waits in
		// Play with speed 0.
		Assert.True(ended);
		Assert.True(Host.StepUntil(() => MainChar.instance != null && MainChar.instance != hero, 60));
		Host.Step(30);
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.Equal(0, MainChar.instance.generalSpeed);

		GameMaster.EndSession();
		Play();
		Host.Step(30);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheDebriefsCoinsStillFlyingWhenTheGameplayEndsLeaveTheNextRunsCoinsPayingAllTheyCarry()
	{
		ToBlackPage();
		RunToTheDebrief(5000);
		Assert.True(Host.StepUntil(() => Object.FindObjectsOfType<Currency>().Any(c => c.isDebrief), 60));
		Host.Step(5);
		GameMaster.EndSession();
		Host.Step();

		// The next run's coins come from the pool those went back to: a gummy landed on pays all its money.
		MainChar hero = Play();
		Tap();
		LandOnAGummy(hero);
		Assert.Empty(Host.errors);
	}

	/// <summary>Falling from high, the hero lands on a gummy put under him: it pays its stage's money.</summary>
	static void LandOnAGummy(MainChar hero)
	{
		// Waits until the hero is falling while above 0, then spawns the gummy at his own position
		// so that he lands on it.
		Assert.True(Host.StepUntil(() => hero.vY < 0 && hero.y > 0, 120));
		long money = GameMaster.playerStats.killMoney;
		BasicEnemy gummy = Puppet.instantiate("enemies/01_base/basic1", hero.transform.position).GetComponent<BasicEnemy>();
		Assert.True(Host.StepUntil(() => gummy.isDead, 10));
		Assert.True(Host.StepUntil(() => GameMaster.playerStats.killMoney - money >= FieldStats.groundGummyMoney, 60));
	}

	/// <summary>A stomp now (a dive of 40 a frame more) meets the enemy as it passes under the hero.</summary>
	static bool WillMeet(MainChar hero, BasicEnemy enemy)
	{
		// frames is the steps he needs to fall to the enemy at 40 plus his downward speed. passes
		// is the steps the enemy needs to come under him, at his speed less its vX, with a floor
		// of 1. For example, a hero 400 above with vY -10 takes 400 / 50 = 8 steps; an enemy 800
		// ahead with speed 110 and vX 10 takes 800 / 100 = 8; they meet since |8 - 8| < 1.
		float frames = (hero.y - enemy.y) / (40 - Mathf.Min(hero.vY, 0));
		float passes = (enemy.x - hero.x) / Mathf.Max(1, hero.generalSpeed - enemy.vX);
		return Mathf.Abs(frames - passes) < 1;
	}

}
