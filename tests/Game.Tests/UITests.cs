/*
 * Tests drive a small UI scene through the engine host and check pages, buttons, a slider and
 * reactions by what the scene shows afterwards. Each test class builds on UITest, whose
 * constructor resets shared static UI state and assembles an inactive root with input, an
 * orthographic camera and the UI component. Each test adds its own pages and items, activates the
 * root, then steps frames, taps or presses keys through Host. Button presses are recorded by a
 * front-end double, and page messages by a listener double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GAF.Core;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The front end that buttons call by name: it keeps what it was handed.</summary>
public class FrontEndDouble : MonoBehaviour
{
	/// <summary>
	/// Item names in call order, so tests can assert both how many presses arrived and their
	/// sequence.
	/// </summary>
	public readonly List<string> pressed = new List<string>();
	public void Pressed(UIItem item) { pressed.Add(item.name); }
}

/// <summary>Keeps the page messages that its object hears.</summary>
public class HeardDouble : MonoBehaviour
{
	public readonly List<string> heard = new List<string>();
	/// <summary>
	/// Private, so it can only be reached by message name, which is how the page finish
	/// notifications arrive.
	/// </summary>
	void OnShowFinished() { heard.Add("OnShowFinished"); }
	void OnHideFinished() { heard.Add("OnHideFinished"); }
}

public abstract class UITest : EngineTest
{
	protected readonly GameObject root;
	protected readonly FrontEndDouble front;

	/// <summary>A UI scene as the engine loads it: built asleep, then woken at once.</summary>
	protected UITest()
	{
		// Static button and control state outlives a test; a test that disables buttons or turns
		// control off would otherwise leak that into the next.
		UIButton.RecoverFromDisableAll();
		UIControl.canControl = true;
		root = new GameObject("UI");
		// The root stays inactive while each test adds its pages and buttons, so the UI wakes only
		// once the whole tree is in place.
		root.SetActive(false);
		root.AddComponent<Inputs>();
		var cam = Child<Camera>("camera", root.transform);
		cam.orthographic = true;
		// Half the screen height as orthographic size makes one world unit one pixel vertically,
		// with the world origin at the screen centre.
		cam.orthographicSize = Screen.height / 2;
		cam.transform.position = new Vector3(0, 0, -10);
		root.AddComponent<UI>();
		front = new GameObject("front").AddComponent<FrontEndDouble>();
		// Buttons whose function is "Pressed" are expected to reach this double, which logs the
		// item's name.
		UI.FPI = front;
	}

	/// <summary>
	/// Places a new object at a local offset under the parent, so button and page positions are in
	/// the parent's space.
	/// </summary>
	protected static T Child<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	protected static UIButton Button(string name, Transform parent, float x, float y)
	{
		var button = Child<UIButton>(name, parent, x, y);
		button.function = "Pressed";
		// A 100 by 100 box centred on the button; at (200, 300) it spans x 150..250 and y
		// 250..350.
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		return button;
	}

	/// <summary>
	/// Maps a world point through the UI camera to pixels; with the camera at the origin, (0, 0)
	/// lands at (Screen.width/2, Screen.height/2).
	/// </summary>
	protected static Vector2 ScreenPoint(float x, float y)
	{
		Vector3 v = UI.camera.WorldToViewportPoint(new Vector3(x, y, 0));
		return new Vector2(v.x * Screen.width, v.y * Screen.height);
	}
}

public class UIPageTests : UITest
{
	[Fact]
	public void ShowRunsReactionsHidesGroupPeersAndHideRunsThemBack()
	{
		var a = Child<UIPage>("pageA", root.transform);
		a.group = "main";
		var slide = a.gameObject.AddComponent<UIReactionRelativeSlide>();
		slide.trigger = ReactionTrigger.ShowHide;
		slide.begin = new Vector3(0, -50, 0);
		var heard = a.gameObject.AddComponent<HeardDouble>();
		var b = Child<UIPage>("pageB", root.transform);
		b.group = "main";
		root.SetActive(true);
		// Pages start hidden once the root wakes, before any Show.
		Assert.False(a.gameObject.activeSelf);

		UI.GetPage("pageB").Show();
		// Showing A in group "main" is expected to hide B, the peer that was shown first.
		UI.GetPage("pageA").Show();
		Assert.False(b.isShown);
		Assert.False(b.gameObject.activeSelf);
		Assert.True(a.isShown);
		Host.Step(6);
		// The slide starts at y = -50 and heads for 0, so after six steps it should be partway,
		// and OnShowFinished must wait for it to end.
		Assert.InRange(a.transform.localPosition.y, -40f, -10f);
		Assert.Empty(heard.heard);
		Host.Step(8);
		Assert.Equal(0f, a.transform.localPosition.y, 3);
		Assert.Equal(new[] { "OnShowFinished" }, heard.heard);

		a.Hide();
		Host.Step(3);
		// Hiding runs the slide back, so the page stays active until the reaction finishes and
		// only then deactivates.
		Assert.True(a.gameObject.activeSelf);
		Assert.True(a.transform.localPosition.y < -5f);
		Host.Step(12);
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal("OnHideFinished", heard.heard.Last());
	}

	[Fact]
	public void HideGroupAndHideEverythingHidePagesButNotTransitions()
	{
		var a = Child<UIPage>("hudA", root.transform);
		a.group = "hud";
		var other = Child<UIPage>("other", root.transform);
		var transition = Child<TransitionGAF>("transition", root.transform);
		transition.gameObject.AddComponent<MovieClip>().clip = transition.gameObject.AddComponent<GAFMovieClip>();
		root.SetActive(true);
		a.Show();
		other.Show();
		transition.Show();

		UI.HideGroup("hud", true);
		Assert.False(a.isShown);
		Assert.True(other.isShown);
		// The general hide call takes down ordinary pages but is expected to leave the transition
		// shown.
		UI.caller.Call("hideEverything");
		Assert.False(other.gameObject.activeSelf);
		Assert.True(transition.isShown);
	}

	[Fact]
	public void InstantShowHidesEveryPeerOfTheGroup()
	{
		var pages = Enumerable.Range(0, 3).Select(i => Child<UIPage>("p" + i, root.transform)).ToArray();
		foreach (var p in pages) p.group = "g";
		root.SetActive(true);
		pages[0].Show();
		pages[1].ShowGroup();
		// An instant show must still hide every peer in the group, including one shown through
		// ShowGroup.
		pages[2].Show(true);
		Assert.False(pages[0].gameObject.activeSelf);
		Assert.False(pages[1].gameObject.activeSelf);
		Assert.True(pages[2].isShown);
	}

	[Fact]
	public void APageNoSceneHoldsComesFromItsPackAsAPlaceholder()
	{
		root.SetActive(true);
		Assert.Null(UI.GetPage("black"));
		// Without the create flag the lookup returns null; with it the page comes from its pack,
		// parented to the root, and later lookups return the same object.
		UIPage black = UI.GetPage("black", true);
		black.Show(false, false);
		Assert.True(black.isShown);
		Assert.Same(root.transform, black.transform.parent);
		Assert.Same(black, UI.GetPage("black"));
		UI.Get<TextMeshPro>("hud_cash", true).text = "12";
		Assert.Equal("12", UI.Get("hud_cash").GetComponent<TextMeshPro>().text);
		Host.Step(2);
		// Creating placeholders must not log errors over the next frames.
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PackPrefabRegistersItsItemsUnderTheUIRoot()
	{
		root.SetActive(true);
		var prefab = Resources.Load<GameObject>("sc_shop");
		prefab.AddComponent<UIPack>();
		Child<UIPage>("shopPage", prefab.transform);
		UI.PreloadPage("sc_shop");
		UIPage page = UI.GetPage("shopPage");
		Assert.NotNull(page);
		// The pack is expected under the root with the prefab's own name, and the page registered
		// beneath it.
		Assert.Equal("sc_shop", page.transform.parent.name);
		Assert.Same(root.transform, page.transform.parent.parent);
	}

	[Fact]
	public void TransitionStopsAtItsCoverFrameAndHidesAtItsEnd()
	{
		var transition = Child<TransitionGAF>("transitionPage", root.transform);
		var clip = transition.gameObject.AddComponent<GAFMovieClip>();
		clip.frameCount = 20;
		// Frame 8 is the cover frame where playback should rest while shown; frame 20 ends the
		// clip.
		clip.frameEvents.Add(new GAFFrameEvent { frame = 8, name = "transition" });
		clip.frameEvents.Add(new GAFFrameEvent { frame = 20, name = "transitionEnd" });
		transition.gameObject.AddComponent<MovieClip>().clip = clip;
		var heard = transition.gameObject.AddComponent<HeardDouble>();
		root.SetActive(true);

		transition.Show();
		Host.Step(20);
		Assert.Equal(new[] { "OnShowFinished" }, heard.heard);
		// Twenty steps would reach frame 20, but the clip is expected to stop at the frame 8
		// event.
		Assert.Equal(8u, clip.getCurrentFrameNumber());
		transition.Hide();
		// Hide does not deactivate at once; the clip plays on to its end event first.
		Assert.True(transition.gameObject.activeSelf);
		Host.Step(30);
		Assert.False(transition.isShown);
		Assert.False(transition.gameObject.activeSelf);
	}
}

public class UIButtonTests : UITest
{
	[Fact]
	public void TapOnAButtonCallsItsFunctionOnlyWhenAvailable()
	{
		var page = Child<UIPage>("menu", root.transform);
		var play = Button("play", page.transform, 200, 300);
		root.SetActive(true);
		page.Show();

		// (230, 280) falls inside the play button's box; the later tap at x 300 falls outside x
		// 150..250 and must not press.
		Host.Tap(ScreenPoint(230, 280));
		Host.Step(2);
		Assert.Equal(new[] { "play" }, front.pressed);
		Host.Tap(ScreenPoint(300, 300));
		Host.Step(2);
		Assert.Single(front.pressed);
		play.available = false;
		Host.Tap(ScreenPoint(200, 300));
		Host.Step(2);
		Assert.Single(front.pressed);
		// A hidden page's button must ignore taps even once made available again.
		page.Hide(true);
		play.available = true;
		Host.Tap(ScreenPoint(200, 300));
		Host.Step(2);
		Assert.Single(front.pressed);
	}

	[Fact]
	public void PointingAtAButtonDisablesTheOthersUntilRecovered()
	{
		var buy = Button("buyButton", root.transform, 0, 0);
		var back = Button("back", root.transform, 300, 0);
		var pointer = new GameObject("pointer");
		pointer.SetActive(false);
		root.SetActive(true);

		// Pointing at one button activates the pointer and leaves only that button selectable
		// until recovery.
		UI.PointTo("buyButton", pointer);
		Assert.True(pointer.activeSelf);
		Assert.False(back.Select());
		Assert.True(buy.Select());
		UIButton.RecoverFromDisableAll();
		Assert.True(back.Select());
		UI.caller.Call("DisableAll");
		Assert.False(buy.Select());
		UI.caller.Call("RecoverFromDisable");
		Assert.True(buy.Select());
		// Each successful Select reports a press, so the failed Selects leave no entry.
		Assert.Equal(new[] { "buyButton", "back", "buyButton" }, front.pressed);
	}

	[Fact]
	public void ControllerMovesTheHighlightAndSelects()
	{
		var page = Child<UIPage>("pad", root.transform);
		page.gameObject.AddComponent<UIControl>();
		var left = Button("left", page.transform, -200, 0);
		var right = Button("right", page.transform, 200, 0);
		var far = Button("far", page.transform, 200, 600);
		var glow = right.gameObject.AddComponent<UIReactionRotate>();
		glow.trigger = ReactionTrigger.HighlightUnHighlight;
		glow.end = 90;
		root.SetActive(true);
		page.Show();

		// The axis returns to 0 between pushes so each push is a separate move; the highlight is
		// expected to end on "right", never on the far button 600 units up.
		Host.SetAxis("Joy1 Axis 1", 1f);
		Host.Step(1);
		Host.SetAxis("Joy1 Axis 1", 0f);
		Host.Step(1);
		Host.SetAxis("Joy1 Axis 1", 1f);
		Host.Step(1);
		Host.SetAxis("Joy1 Axis 1", 0f);
		Host.Step(20);
		// The rotate reaction on "right" turns to 90 only while it is highlighted, so this
		// confirms where the highlight landed.
		Assert.Equal(90f, right.transform.localEulerAngles.z, 2);
		Assert.True(UI.usesControllers);

		// The same pad's A: the first joystick's.
		Host.PressKey(KeyCode.Joystick1Button0);
		Host.Step(1);
		Host.ReleaseKey(KeyCode.Joystick1Button0);
		Host.Step(1);
		Assert.Equal(new[] { "right" }, front.pressed);

		// With control off the press must not reach the front end; it is restored before the
		// assert so the flag is back for the shared state.
		UIControl.canControl = false;
		Host.PressKey(KeyCode.Joystick1Button0);
		Host.Step(1);
		UIControl.canControl = true;
		Assert.Single(front.pressed);
	}

	[Fact]
	public void SliderFollowsTheDragUntilReleased()
	{
		var slider = Child<UISlider>("volume", root.transform);
		slider.gameObject.AddComponent<BoxCollider>().size = new Vector3(220, 40, 1);
		slider.point0 = Child<Transform>("p0", slider.transform, -100, 0);
		slider.point1 = Child<Transform>("p1", slider.transform, 100, 0);
		slider.peg = Child<Transform>("peg", slider.transform, -100, 0);
		root.SetActive(true);

		Host.Touch(ScreenPoint(0, 0));
		Host.Step(1);
		// The peg runs from x -100 to 100, so a touch at 0 gives (0 + 100) / 200 = 0.5.
		Assert.Equal(0.5f, slider.percent, 2);
		Host.Touch(ScreenPoint(60, 200));
		Host.Step(1);
		// At x 60 the value is (60 + 100) / 200 = 0.8, even though y 200 is outside the 40-high
		// box, since the drag already began.
		Assert.Equal(0.8f, slider.percent, 2);
		Assert.Equal(60f, slider.peg.position.x, 1);
		Host.Touch(ScreenPoint(500, 0));
		Host.Step(1);
		// x 500 lies past point1, so the value clamps to 1.
		Assert.Equal(1f, slider.percent, 2);
		Host.Release();
		Host.Step(1);
		Host.Touch(ScreenPoint(-50, 300));
		Host.Step(1);
		// After release, a touch at y 300, outside the box, starts no new drag and the value stays
		// 1.
		Assert.Equal(1f, slider.percent, 2);
	}
}

public class UIReactionTests : UITest
{
	[Fact]
	public void ReactionRunsOnlyWhenItsTriggerAndConditionHold()
	{
		var page = Child<UIPage>("card", root.transform);
		var turn = page.gameObject.AddComponent<UIReactionRotate>();
		turn.trigger = ReactionTrigger.Show;
		turn.condition = ReactionCondition.NonInstant;
		turn.end = 45;
		var button = Button("ok", page.transform, 0, 0);
		var sound = button.gameObject.AddComponent<UIReactionSound>();
		sound.sound = "click";
		var tint = button.gameObject.AddComponent<UIReactionTargetedColor>();
		tint.trigger = ReactionTrigger.SelectUnselect;
		tint.targetRef = "label";
		tint.color = Color.red;
		Child<TextMeshPro>("label", button.transform);
		root.SetActive(true);

		// The NonInstant condition means an instant show leaves the rotation at 0, while the later
		// normal show turns the page to 45.
		page.Show(true);
		Host.Step(20);
		Assert.Equal(0f, page.transform.localEulerAngles.z, 2);
		page.Hide(true);
		page.Show();
		Host.Step(20);
		Assert.Equal(45f, page.transform.localEulerAngles.z, 2);

		Assert.True(button.Select());
		// The sound reaction, left at its default trigger, is expected to play on Select.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioObject>(), a => a.name == "click");
		Assert.Equal(Color.red, button.transform.Find("label").GetComponent<TextMeshPro>().color);
		button.UnSelect();
		Assert.Equal(Color.white, button.transform.Find("label").GetComponent<TextMeshPro>().color);
		int sounds = UnityEngine.Object.FindObjectsOfType<AudioObject>().Length;
		button.SendMessage("OnHighlight", false);
		// Losing highlight must not start another sound.
		Assert.Equal(sounds, UnityEngine.Object.FindObjectsOfType<AudioObject>().Length);
	}

	[Fact]
	public void GameStateReactionSwitchesTheStateWhileItsPageIsShown()
	{
		var pause = Child<UIPage>("pause", root.transform);
		pause.gameObject.AddComponent<UIReactionGameState>().trigger = ReactionTrigger.ShowHide;
		pause.gameObject.GetComponent<UIReactionGameState>().state = GameState.Generic;
		root.SetActive(true);
		PuppetMaster.gameState = GameState.Play;

		pause.Show();
		// Showing the page switches the game state to the reaction's state; hiding restores the
		// one that was set before.
		Assert.Equal(GameState.Generic, PuppetMaster.gameState);
		pause.Hide();
		Assert.Equal(GameState.Play, PuppetMaster.gameState);
		Assert.False(pause.gameObject.activeSelf);
	}

	[Fact]
	public void FreezePausesARunningReactionUntilUnfreeze()
	{
		var page = Child<UIPage>("slow", root.transform);
		var turn = page.gameObject.AddComponent<UIReactionRotate>();
		turn.trigger = ReactionTrigger.Show;
		turn.end = 80;
		turn.time = 0.5f;
		root.SetActive(true);

		page.Show();
		Host.Step(10);
		// The half-second rotation is mid-way after ten steps; while frozen, twenty more steps
		// must leave the angle unchanged, and after unfreeze it finishes at 80.
		UI.caller.Call("Freeze");
		float z = page.transform.localEulerAngles.z;
		Host.Step(20);
		Assert.Equal(z, page.transform.localEulerAngles.z, 3);
		UI.caller.Call("Unfreeze");
		Host.Step(30);
		Assert.Equal(80f, page.transform.localEulerAngles.z, 2);
	}
}
