/*
 * Builds ring opponents by hand on bare game objects and checks how they behave as the host steps
 * the engine. Clip adds a GAF clip with its frame events and starts it playing. Opponent adds a
 * puppet, a Timeline and a child hit box, then adds the opponent component last and returns it.
 * Each test reads the stance, the clip's frame or the position after some steps, and ends by
 * asserting that no errors were logged.
 */
using Chronos;
using GAF.Core;
using UnityEngine;
using Xunit;

/// <summary>The ring's opponents as their prefabs make them: a GAF clip with its events, a hit box.</summary>
public class OpponentTests : EngineTest
{
	public OpponentTests()
	{
		// xUnit makes a new instance of the class for each test, so GameMaster is initialized
		// before every one.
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
		// The waits of 60 steps cover the longest gap between stances, from frame 1 to frame 15:
		// that is 14 clip frames, or 28 steps.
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
		// At 300 fps each step moves five clip frames, so two steps cover the four from 26 to 30,
		// where the clip stops instead of looping.
		Host.Step(2);
		Assert.Equal(30u, clip.getCurrentFrameNumber());
		Assert.False(clip.isPlaying());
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
		// Over 600 steps every position stays inside x ±280 and y from -130 to 280, and more than
		// half of the steps move it.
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
}
