/*
 * Tests for the engine's frame-driven framework: delayed actions gated by game state, per-puppet
 * update phases, tweens, the Caller message hub, pooling and input controls. All these classes
 * except CallerTests derive from EngineTest, so the host, the game state and the static caches
 * start empty for each test. Time moves only through Host.Step, and input only through
 * Host.PressKey, ReleaseKey and Tap, so every count the asserts check is in frames. CallerTests
 * builds its own Caller instances and needs no reset.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class TimedActionTests : EngineTest
{
	[Fact]
	public void WaitToDoRunsAfterItsFramesOnlyInItsState()
	{
		int runs = 0;
		PuppetMaster.gameState = GameState.Generic;
		// A delay of 3 takes four steps: nothing has run after three steps, and the action runs
		// once on the fourth.
		PuppetMaster.WaitToDo(() => runs++, 3);
		Host.Step(3);
		Assert.Equal(0, runs);
		Host.Step(1);
		Assert.Equal(1, runs);

		// Even a zero delay waits while the state differs from the one current when it was queued
		// (Generic): five Play steps run nothing, and the first Generic step runs it.
		PuppetMaster.WaitToDo(() => runs++, 0, "later");
		PuppetMaster.gameState = GameState.Play;
		Host.Step(5);
		Assert.Equal(1, runs);
		PuppetMaster.gameState = GameState.Generic;
		Host.Step(1);
		Assert.Equal(2, runs);
	}

	[Fact]
	public void CancelledTagNeverRunsAndATagKeepsOnlyItsLastAction()
	{
		var runs = new List<string>();
		PuppetMaster.gameState = GameState.Generic;
		// Both actions share "tag", so only the later one ("second") survives; "other" is
		// cancelled before it can run.
		PuppetMaster.WaitToDo(() => runs.Add("first"), 2, "tag");
		PuppetMaster.WaitToDo(() => runs.Add("second"), 2, "tag");
		PuppetMaster.WaitToDo(() => runs.Add("cancelled"), 2, "other");
		PuppetMaster.CancelWaitToDo("other");
		Host.Step(10);
		Assert.Equal(new[] { "second" }, runs);
	}

	[Fact]
	public void PuppetUpdatesRunInTheirPhaseUntilPausedOrPooled()
	{
		var pup = new GameObject("p").AddComponent<Puppet>();
		var seen = new List<UpdatePhase>();
		// The registration order is Late and then Update, yet one step records Fixed, Update,
		// Late, so phase order decides, not registration order.
		pup.SetUpdate(() => seen.Add(UpdatePhase.Late), "late", UpdatePhase.Late);
		pup.SetUpdate(() => seen.Add(UpdatePhase.Update), "update", UpdatePhase.Update);
		pup.WaitToDo(() => seen.Add(UpdatePhase.Fixed), 0, "fixed");
		Host.Step(1);
		Assert.Equal(new[] { UpdatePhase.Fixed, UpdatePhase.Update, UpdatePhase.Late }, seen);

		seen.Clear();
		pup.Pause();
		Host.Step(2);
		Assert.Empty(seen);
		pup.Resume();
		Host.Step(1);
		// After resuming, one step gives two entries, from the two updates only; the zero-frame
		// "fixed" wait ran once and is gone.
		Assert.Equal(2, seen.Count);

		// A delay that an update makes, its puppet paused in that same pass, runs once resumed.
		var other = new GameObject("o").AddComponent<Puppet>();
		int fired = 0;
		// In one pass this update queues a delay on another puppet, pauses that puppet, and clears
		// itself by passing null under its own tag, so it runs once; the delay must still fire
		// exactly once after Resume.
		pup.SetUpdate(() =>
		{
			other.WaitToDo(() => fired++, 0, "later", UpdatePhase.Update);
			other.Pause();
			pup.SetUpdate(null, "queue", UpdatePhase.Update);
		}, "queue", UpdatePhase.Update);
		Host.Step(1);
		other.Resume();
		Host.Step(2);
		Assert.Equal(1, fired);

		seen.Clear();
		// A pooled puppet's updates stop altogether, not just until a resume.
		pup.Pool();
		Host.Step(2);
		Assert.Empty(seen);
	}

	[Fact]
	public void LimitedUpdateRunsItsFramesThenStops()
	{
		var pup = new GameObject("p").AddComponent<Puppet>();
		int runs = 0;
		// A limit of 3 gives 4 runs over ten steps: the test expects the frame on which the limit
		// is set to count as well.
		pup.SetLimitedUpdate(() => runs++, "limited", 3);
		Host.Step(10);
		Assert.Equal(4, runs);
	}
}

public class PuppetTweenTests : EngineTest
{
	[Fact]
	public void TweenRunsToItsEndAndCompletes()
	{
		var pup = new GameObject("p").AddComponent<Puppet>();
		bool done = false;
		// A 0.5 s linear move to x=10 is near x=5 after 15 steps, so each step advances about 1/60
		// s; the 16 further steps (31 in total) pass the 30 it needs.
		pup.Tween("move", pup.transform.DOMoveX(10f, 0.5f).SetEase(Ease.Linear).OnComplete(() => done = true));
		Host.Step(15);
		Assert.InRange(pup.transform.position.x, 4.9f, 5.1f);
		Host.Step(16);
		Assert.True(done);
		Assert.Equal(10f, pup.transform.position.x, 3);
	}

	[Fact]
	public void SecondTweenUnderATagReplacesTheFirstAndCancelStops()
	{
		var pup = new GameObject("p").AddComponent<Puppet>();
		bool firstDone = false;
		pup.Tween("move", pup.transform.DOMoveX(10f, 0.5f).OnComplete(() => firstDone = true));
		Host.Step(5);
		// The second tween under "move" replaces the first, so the first's OnComplete never fires
		// and x stops short of 10.
		pup.Tween("move", pup.transform.DOMoveY(-4f, 0.5f));
		Host.Step(40);
		Assert.False(firstDone);
		Assert.Equal(-4f, pup.transform.position.y, 3);
		Assert.True(pup.transform.position.x < 10f);

		pup.Tween("scale", pup.transform.DOScale(3f, 1f));
		Host.Step(10);
		// Cancelling leaves the scale where it stood and does not jump it to the tween's end.
		pup.CancelTween("scale");
		float scale = pup.transform.localScale.x;
		Host.Step(60);
		Assert.Equal(scale, pup.transform.localScale.x);
	}

	[Fact]
	public void TweenWaitsWhileItsPuppetIsOutOfState()
	{
		PuppetMaster.gameState = GameState.Play;
		// The puppet belongs to Generic while the state is Play, so its 0.2 s tween (about 12
		// steps) holds at the start until the state switches.
		var pup = PuppetMaster.GetStaticPuppet(GameState.Generic);
		var target = new GameObject("t").transform;
		pup.Tween("move", target.DOMoveX(1f, 0.2f));
		Host.Step(30);
		Assert.Equal(0f, target.position.x);
		PuppetMaster.gameState = GameState.Generic;
		Host.Step(30);
		Assert.Equal(1f, target.position.x, 3);
	}
}

public class CallerTests
{
	[Fact]
	public void ListenersRunNewestFirstWithOrWithoutParameter()
	{
		var caller = new Caller();
		var order = new List<string>();
		// The listener added last runs first, so "new" comes before "old".
		caller.Listen("go", () => order.Add("old"));
		caller.Listen("go", () => order.Add("new"));
		caller.Listen<int>("count", n => order.Add("count " + n));
		caller.Call("go");
		caller.Call("count", 3);
		Assert.Equal(new[] { "new", "old", "count 3" }, order);
	}

	[Fact]
	public void EchoAnswersAQueryAndCancelListenStopsOne()
	{
		var caller = new Caller();
		// With one listener answering false and one true, Echo reads true; once the true one is
		// removed it reads false.
		caller.ListenEcho("isOpen", () => false);
		System.Func<bool> yes = () => true;
		caller.ListenEcho("isOpen", yes);
		caller.ListenEcho<string>("names", () => "a");
		// The generic Echo leaves out the null answer, so only "a" remains.
		caller.ListenEcho<string>("names", () => null);
		Assert.True(caller.Echo("isOpen"));
		Assert.Equal(new[] { "a" }, caller.Echo<string>("names"));
		caller.CancelListenEcho("isOpen", yes);
		Assert.False(caller.Echo("isOpen"));

		int runs = 0;
		// CancelListen is given the same delegate instance that was registered, which is why the
		// lambda is held in a variable.
		System.Action count = () => runs++;
		caller.Listen("tick", count);
		caller.Call("tick");
		caller.CancelListen("tick", count);
		caller.Call("tick");
		Assert.Equal(1, runs);
	}
}

public class PoolingTests : EngineTest
{
	[Fact]
	public void InstantiateHandsBackAPooledInstanceOrANewOne()
	{
		GameObject first = Pooled.instantiate("Effects/spark", new Vector3(1, 2, 0));
		Assert.NotNull(first);
		Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
		GameObject second = Pooled.instantiate("Effects/spark", Vector3.zero);
		Assert.NotSame(first, second);

		// Pool moves the object under Puppet.pooledGOs; the next instantiate hands back the same
		// object, reparented under Puppet.gameIstantiated and moved to the new position.
		first.GetComponent<Pooled>().Pool();
		Assert.Same(Puppet.pooledGOs, first.transform.parent);
		GameObject third = Pooled.instantiate("Effects/spark", new Vector3(5, 0, 0));
		Assert.Same(first, third);
		Assert.Same(Puppet.gameIstantiated, third.transform.parent);
		Assert.Equal(5f, third.transform.position.x);

		// What the prefab holds off stays off when it comes back from the pool.
		GameObject prefab = Resources.Load<GameObject>("Effects/glow");
		prefab.AddComponent<Pooled>();
		// The halo's sprite is disabled on the prefab itself; after a round trip through the pool
		// it must still be off, while the root's sprite stays on.
		prefab.transform.Find("halo").gameObject.AddComponent<tk2dSprite>().enabled = false;
		GameObject glow = Pooled.instantiate("Effects/glow", Vector3.zero);
		glow.GetComponent<Pooled>().Pool();
		Assert.Same(glow, Pooled.instantiate("Effects/glow", Vector3.zero));
		Assert.False(glow.transform.Find("halo").GetComponent<tk2dSprite>().enabled);
		Assert.True(glow.GetComponent<tk2dSprite>().enabled);
	}

	[Fact]
	public void APuppetBackFromThePoolMovesAsBeforeAndOnlyInItsState()
	{
		GameObject prefab = Resources.Load<GameObject>("Effects/ball");
		prefab.AddComponent<Rigidbody2D>();
		// poolPath is set to the load path so that pooling and instantiate use the same pool; the
		// drag of 2 set afterwards must survive the round trip.
		prefab.GetComponent<Puppet>().poolPath = "Effects/ball";
		GameObject ball = Puppet.instantiate("Effects/ball");
		ball.GetComponent<Rigidbody2D>().drag = 2;
		Host.Step(1);
		ball.GetComponent<Puppet>().Pool();
		Assert.Same(ball, Puppet.instantiate("Effects/ball"));
		Assert.Equal(2f, ball.GetComponent<Rigidbody2D>().drag);

		// Taken out of the pool in the menus, a puppet of the run stays off.
		ball.GetComponent<Puppet>().Pool();
		// The ball was made in Play, so taking it from the pool while in Generic leaves its Puppet
		// disabled.
		PuppetMaster.gameState = GameState.Generic;
		Puppet.instantiate("Effects/ball");
		Assert.False(ball.GetComponent<Puppet>().enabled);
	}
}

public class ControlTests : EngineTest
{
	[Fact]
	public void HeldKeyRepeatsAfterCooldownsUntilUnregistered()
	{
		new GameObject("inputs").AddComponent<Inputs>();
		int runs = 0;
		System.Action act = () => runs++;
		// Cooldowns of 30 and then 15 frames: a run on the first step, none over the next 29, the
		// second on step 31 and the third 15 steps later; after unregistering, no more runs.
		Inputs.RegisterControl(InputPhase.ButtonRepeat, KeyCode.Space, act, 30, 15);
		Host.PressKey(KeyCode.Space);
		Host.Step(1);
		Assert.Equal(1, runs);
		Host.Step(29);
		Assert.Equal(1, runs);
		Host.Step(1);
		Assert.Equal(2, runs);
		Host.Step(15);
		Assert.Equal(3, runs);
		Inputs.UnRegisterControl(InputPhase.ButtonRepeat, KeyCode.Space, act);
		Host.Step(40);
		Assert.Equal(3, runs);
		Host.ReleaseKey(KeyCode.Space);
		Host.Step(1);

		// Any player's button (player 0, bound to the four joysticks), one of them held.
		runs = 0;
		// Player 0 stands for any joystick, so joystick 2's button drives it: one run after 30
		// steps and the second on step 31.
		Inputs.RegisterControl(InputPhase.ButtonRepeat, ControllerButton.A, 0, act, 30, 15);
		Host.PressKey(KeyCode.Joystick2Button0);
		Host.Step(30);
		Assert.Equal(1, runs);
		Host.Step(1);
		Assert.Equal(2, runs);
		Host.ReleaseKey(KeyCode.Joystick2Button0);
		Host.Step(1);
	}

	[Fact]
	public void ControllerButtonRunsItsActionAndSuspendDropsAFrame()
	{
		new GameObject("inputs").AddComponent<Inputs>();
		int runs = 0;
		System.Action act = () => runs++;
		Inputs.RegisterControl(InputPhase.ButtonDown, ControllerButton.LB, 1, act);
		Host.PressKey(Inputs.GetButtonKey(ControllerButton.LB, 1));
		Host.Step(1);
		Assert.Equal(1, runs);
		Host.ReleaseKey(Inputs.GetButtonKey(ControllerButton.LB, 1));
		Host.Step(1);

		// The suspended frame drops the press, and ButtonDown fires only on the frame the key goes
		// down, so two steps still add no run.
		Inputs.SuspendThisFrame();
		Host.PressKey(Inputs.GetButtonKey(ControllerButton.LB, 1));
		Host.Step(2);
		Assert.Equal(1, runs);
		Inputs.UnRegisterControl(InputPhase.ButtonDown, ControllerButton.LB, 1, act);
		Host.ReleaseKey(Inputs.GetButtonKey(ControllerButton.LB, 1));
		Host.Step(1);

		// Player 1 is the first joystick, as its axes are (Joy1).
		Assert.Equal(KeyCode.Joystick1Button0 + 4, Inputs.GetButtonKey(ControllerButton.LB, 1));
		Assert.Equal("Joy1 Axis 1", Inputs.GetAxisName(ControllerAxis.LX, 1));

		// Any player's A and RB: each its own button.
		int a = 0, b = 0;
		Inputs.RegisterControl(InputPhase.ButtonDown, ControllerButton.A, 0, () => a++);
		Inputs.RegisterControl(InputPhase.ButtonDown, ControllerButton.RB, 0, () => b++);
		// RB stays held from here on, which the shoulder check below relies on.
		Host.PressKey(Inputs.GetButtonKey(ControllerButton.RB, 1));
		Host.Step(1);
		Assert.Equal(0, a);
		Assert.Equal(1, b);

		// The right shoulder alone reads as the right trigger does: +1.
		Vector2 shoulders = Vector2.zero;
		// Only RB is held, so the shoulder axis reads +1 in x.
		Inputs.RegisterControl(InputPhase.AxisContinuous, AxisedControl.ShoulderButtons, 1, v => shoulders = v);
		Host.Step(1);
		Assert.Equal(1f, shoulders.x);
	}

	[Fact]
	public void PuppetControlIsReleasedWhileThePuppetIsOff()
	{
		new GameObject("inputs").AddComponent<Inputs>();
		var pup = new GameObject("p").AddComponent<Puppet>();
		int runs = 0;
		// The mouse button is driven by a tap, and it is ignored while the puppet is paused, then
		// heard again after Resume.
		pup.RegisterControl(InputPhase.ButtonDown, ControllerButton.MOUSE, () => runs++, "click");
		Host.Tap(new Vector2(10, 10));
		Host.Step(2);
		Assert.Equal(1, runs);
		pup.Pause();
		Host.Tap(new Vector2(10, 10));
		Host.Step(2);
		Assert.Equal(1, runs);
		pup.Resume();
		Host.Tap(new Vector2(10, 10));
		Host.Step(2);
		Assert.Equal(2, runs);
	}
}
