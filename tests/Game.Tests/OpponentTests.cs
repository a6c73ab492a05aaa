using System.Linq;
using Chronos;
using GAF.Core;
using UnityEngine;
using Xunit;

/// <summary>The ring's opponents as their prefabs make them: a GAF clip with its events, a hit box.</summary>
public class OpponentTests : EngineTest
{
	public OpponentTests()
	{
		GameMaster.Initialize();
	}

	/// <summary>A playing clip of frames at 30 fps (two engine frames each) carrying events.</summary>
	static GAFMovieClip Clip(GameObject go, uint frames, params (uint frame, string name)[] events)
	{
		var clip = go.AddComponent<GAFMovieClip>();
		clip.frameCount = frames;
		foreach (var e in events) clip.frameEvents.Add(new GAFFrameEvent { frame = e.frame, name = e.name });
		go.AddComponent<MovieClip>();
		clip.play();
		return clip;
	}

	static T Opponent<T>(GAFMovieClip clip) where T : BasicRingOpponent
	{
		GameObject go = clip.gameObject;
		go.AddComponent<Puppet>();
		go.AddComponent<Timeline>();
		var box = new GameObject("hitbox").AddComponent<FakeCollider>();
		box.transform.SetParent(go.transform);
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheOpponentsStanceFollowsItsClipsEvents()
	{
		var clip = Clip(new GameObject("opponent"), 30, (5, "normal"), (15, "defend"), (25, "open"));
		clip.sequences.Add(new GAFSequence { name = "hit", startFrame = 26, endFrame = 30 });
		var bunny = Opponent<BunnyOpponent>(clip);
		Host.Step();
		Assert.Same(bunny, BasicRingOpponent.inst);

		Assert.True(Host.StepUntil(() => bunny.curStance == "defend", 60));
		Assert.Equal(15u, clip.getCurrentFrameNumber());
		Assert.True(Host.StepUntil(() => bunny.curStance == "open", 60));
		Assert.Equal(25u, clip.getCurrentFrameNumber());
		Assert.True(Host.StepUntil(() => bunny.curStance == "normal", 60));
		Assert.Equal(5u, clip.getCurrentFrameNumber());

		// A hit out of the open stance runs at 300 fps, once, to the hit's last frame.
		bunny.GetHit();
		Assert.Equal(26u, clip.getCurrentFrameNumber());
		Host.Step(2);
		Assert.Equal(30u, clip.getCurrentFrameNumber());
		Assert.False(clip.isPlaying());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheRubberBanditShootsOnItsEventsAndOpensAfterSeventeenRightShots()
	{
		var clip = Clip(new GameObject("bandit"), 6, (2, "Shoot_Elastics_Left"), (4, "Shoot_Elastics_Right"));
		clip.sequences.Add(new GAFSequence { name = "main", startFrame = 1, endFrame = 4 });
		clip.sequences.Add(new GAFSequence { name = "paparazziLoop", startFrame = 5, endFrame = 6 });
		clip.setSequence("main", true);
		var bandit = Opponent<RubberbanditOpponent>(clip);

		Assert.True(Host.StepUntil(() => bandit.GetComponentsInChildren<RubberBand>().Length == 2, 20));
		Assert.Null(bandit.curStance);
		Assert.True(Host.StepUntil(() => bandit.curStance == "open", 8 * 17));
		Assert.True(clip.getCurrentFrameNumber() >= 5);
		int shots = Object.FindObjectsOfType<RubberBand>().Length;
		Host.Step(16);
		Assert.Equal(shots, Object.FindObjectsOfType<RubberBand>().Length);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFlyingOpponentRoamsNearItsSpawnUntilHitThenFliesOff()
	{
		var go = new GameObject("fly");
		var anim = go.AddComponent<tk2dSpriteAnimator>();
		anim.Library = go.AddComponent<tk2dSpriteAnimation>();
		anim.Library.clips.Add(new tk2dSpriteAnimationClip { name = "hurt" });
		var fly = Opponent<FlyRingOpponent>(Clip(go, 1));
		Host.Step();
		Assert.Equal("open", fly.curStance);
		Vector3 start = Vector3.zero, last = fly.transform.position;
		int moves = 0;
		for (int i = 0; i < 600; i++)
		{
			Host.Step();
			Vector3 p = fly.transform.position;
			Assert.InRange(p.x, -280f, 280f);
			Assert.InRange(p.y, -130f, 280f);
			if (p != last) moves++;
			last = p;
		}
		Assert.True(moves > 300);

		fly.GetHit();
		Host.Step(60);
		Assert.Equal("hurt", anim.CurrentClip.name);
		Assert.True(fly.transform.position.x > last.x + 4900f);
		last = fly.transform.position;
		Host.Step(200);
		Assert.Equal(last, fly.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheIceCreamWizardRisesWhileFlexingAndSinksOnceRecovered()
	{
		MainChar.instance = new GameObject("hero").AddComponent<MainChar>();
		var clip = Clip(new GameObject("wizard"), 50, (5, "normal"));
		clip.sequences.Add(new GAFSequence { name = "main", startFrame = 1, endFrame = 40 });
		clip.sequences.Add(new GAFSequence { name = "flexRecover", startFrame = 41, endFrame = 50 });
		var wizard = Opponent<IceCreamWizardOpponent>(clip);
		Assert.True(Host.StepUntil(() => wizard.curStance == "normal", 20));

		float y = wizard.transform.position.y;
		Host.Step(30);
		Assert.True(wizard.transform.position.y > y + 50f);
		Host.Step(40);
		Assert.True(clip.getCurrentFrameNumber() > 40);
		y = wizard.transform.position.y;
		Host.Step(30);
		Assert.True(wizard.transform.position.y < y - 50f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheTacorazziFocusesOnTheOpenedOpponentThenSwoopsAndExplodes()
	{
		new GameObject("GameHelper").AddComponent<GameHelper>();
		MainChar.instance = new GameObject("hero").AddComponent<MainChar>();
		SaveObject.Get<Progress>().paparazziPepper = 1;
		AudioController.PlayMusic("gameplay1");
		var clip = Clip(new GameObject("opponent"), 30, (25, "open"));
		var opponent = Opponent<BunnyOpponent>(clip);
		Host.Step();
		var taco = new GameObject("taco");
		var pup = taco.AddComponent<Puppet>();
		pup.activeState = GameState.Multi;
		pup.activeStates = new[] { GameState.Play, GameState.PlayAlternative };
		taco.AddComponent<Timeline>();
		taco.AddComponent<MeshRenderer>();
		taco.AddComponent<Tacorazzi>();

		Assert.True(Host.StepUntil(() => MainChar.instance.isPaparazzi, 60));
		Host.Step(120);
		Assert.InRange(Vector3.Distance(taco.transform.position, MainChar.instance.transform.position), 0f, 300f);
		var rings = Object.FindObjectsOfType<Concentrique>();
		Assert.True(rings.Length > 5);
		Assert.All(rings, r => Assert.Same(opponent.coll.transform, r.toConcentrateOn));

		GameMaster.caller.Call("paparazziPlease");
		Assert.Equal(GameState.PlayAlternative, PuppetMaster.gameState);
		Host.Step(60);
		Assert.True(taco == null);
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.Equal(0, (int)SaveObject.Get<Progress>().paparazziPepper);
		Assert.DoesNotContain(Object.FindObjectsOfType<Concentrique>(), r => r.pup.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLastBossTakesHitsDownItsHealthBarAndItsDefeatShowsTheKOScreen()
	{
		GameObject.Find("UI").AddComponent<UI>();
		new GameObject("FPI").AddComponent<FPI>();
		new GameObject("camera").AddComponent<Cameraman>();
		GameMaster.allPlaysPuppet = new GameObject("allPlaysPuppet").AddComponent<Puppet>();
		var helper = new GameObject("GameHelper").AddComponent<GameHelper>();
		helper.shaker = helper.gameObject.AddComponent<Shaker>();
		var hero = new GameObject("hero");
		hero.AddComponent<Puppet>();
		hero.AddComponent<MeshRenderer>();
		MainChar.instance = hero.AddComponent<MainChar>();
		MainChar.instance.generalSpeed = 150;
		var ko = GameObject.Find("koScreen");
		ko.transform.Find("ko/white").gameObject.AddComponent<tk2dClippedSprite>();
		ko.AddComponent<koScreen>();

		var prefab = Resources.Load<GameObject>("enemies/00_opponents/lastBoss");
		prefab.AddComponent<Puppet>();
		var clip = Clip(prefab.transform.Find("mc").gameObject, 20);
		clip.sequences.Add(new GAFSequence { name = "kickback", startFrame = 1, endFrame = 10 });
		clip.sequences.Add(new GAFSequence { name = "hit", startFrame = 11, endFrame = 20 });
		prefab.AddComponent<LastBoss>().charPosTransform = prefab.transform.Find("charPos");
		Puppet.instantiate("enemies/00_opponents/lastBoss", hero.transform.position + new Vector3(7000, 0, -1));
		Host.Step();
		LastBoss boss = LastBoss.instance;
		var bar = UI.GetPage("bossHealth").transform.Find("bar").GetComponent<tk2dClippedSprite>();
		Assert.True(UI.GetPage("bossHealth").isShown);
		Host.Step(20);
		Assert.Equal(1f, bar.clipTopRight.x);

		hero.transform.position = new Vector3(7000, 0, 0);
		Host.Step(20);
		Assert.Equal(800f, SaveObject.Get<Progress>().lastBossHealth);
		Assert.Equal(0.8f, bar.clipTopRight.x, 3);
		Assert.False(boss.killed);

		boss.GetHurt(350);
		Host.Step(20);
		Assert.Equal(0.4f, bar.clipTopRight.x, 3);
		Assert.False(ko.activeSelf);
		boss.GetHurt(350);
		Assert.True(boss.killed);
		Assert.True(ko.activeSelf);
		Assert.InRange(boss.mc.clip.getCurrentFrameNumber(), 11u, 20u);
		Host.Step(20);
		Assert.Equal(0f, bar.clipTopRight.x);
		Assert.Equal(7220f, hero.transform.position.x);
		Assert.True(Host.StepUntil(() => ko == null, 60));

		// The bar goes once the game is back to its menus.
		PuppetMaster.gameState = GameState.Generic;
		Host.Step(12);
		Assert.False(UI.GetPage("bossHealth").isShown);
		Assert.Empty(Host.errors);
	}
}
