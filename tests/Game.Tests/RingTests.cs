using System.Linq;
using GAF.Core;
using UnityEngine;
using Xunit;

/// <summary>A run against the session's opponent in the ring, as the run's scene spawns it.</summary>
public class RingTests : LaunchTest
{
	/// <summary>The current opponent's prefab: a GAF clip playing on its own (2 engine frames a
	/// clip frame) with its events, a hit box on the hero's layer.</summary>
	static GAFMovieClip OpponentPrefab<T>(uint frames, params (uint frame, string name)[] events) where T : BasicRingOpponent
	{
		GameObject prefab = Resources.Load<GameObject>("enemies/00_opponents/" + GameMaster.sessionStats.currentOpponent);
		var clip = prefab.AddComponent<GAFMovieClip>();
		clip.frameCount = frames;
		foreach (var e in events) clip.frameEvents.Add(new GAFFrameEvent { frame = e.frame, name = e.name });
		prefab.AddComponent<MovieClip>();
		clip.settings.playAutomatically = true;
		FakeCollider box = prefab.transform.Find("hitbox").GetComponent<FakeCollider>();
		box.radius = 100;
		box.attachedRigidbody = prefab.transform;
		box.gameObject.layer = 10;
		prefab.AddComponent<T>();
		return clip;
	}

	/// <summary>The launcher's black page, then the run's scene with the hero's collider and the opponent.</summary>
	static MainChar Run(System.Action prefabs)
	{
		ToBlackPage();
		var build = Host.sceneBuilder;
		Host.sceneBuilder = scene =>
		{
			build(scene);
			FakeCollider hero = Resources.Load<GameObject>("MainChar/burritoBison").GetComponent<FakeCollider>();
			hero.radius = 80;
			hero.attachedRigidbody = hero.transform;
			prefabs();
		};
		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		return MainChar.instance;
	}

	[Theory]
	[InlineData("open", "launchopen")]
	[InlineData("normal", "launchnormal")]
	[InlineData("defend", "launchdefend")]
	public void TheHeroLeavesTheRopesAtTheTapAndTheOpponentsStanceThenMakesTheLaunch(string stance, string launch)
	{
		MainChar hero = Run(() => OpponentPrefab<BunnyOpponent>(60, (5, "normal"), (25, "defend"), (45, "open")));
		Assert.True(Host.StepUntil(() => BasicRingOpponent.inst != null, 10));
		BasicRingOpponent opponent = BasicRingOpponent.inst;
		Assert.True(Host.StepUntil(() => opponent.curStance == stance, 150));
		Assert.Equal(0, hero.generalSpeed);

		Tap();
		Assert.True(Host.StepUntil(() => hero.touchedOpponent, 10));
		float speed = stance == "open" ? CharacterStats.opponentPerfectLaunch
			: stance == "normal" ? CharacterStats.opponentNormalLaunch : CharacterStats.opponentDefendLaunch;
		Assert.Equal(speed, hero.generalSpeed);
		Assert.Equal(launch, hero.currentAnim);
		Assert.Equal(stance == "open", hero.perfectLaunch);
		Assert.Empty(Host.errors);
	}
}
