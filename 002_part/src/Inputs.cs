/*
 * Routes Unity key, joystick-axis and touch input to registered callbacks. Callers register an
 * action per phase for a controller button, a keyboard key or a grouped axis control, and
 * registration builds a listener holding every KeyCode or axis name that counts for it, resolved
 * through the player remap and binding tables. Each Update, unless suspended, scans the four
 * button phases and then the two axis phases, runs the actions of each listener that fires in
 * reverse order of registration, and records that listener's player. Repeat phases throttle held
 * input with per-listener frame countdowns, where -1000 marks released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inputs : MonoBehaviour {

	/// <summary>
	/// Axis name cache keyed by player*1000 + axis, filled only by GetAxisName.
	/// </summary>
	static Dictionary<int, string> lut = new Dictionary<int, string> ();
	/// <summary>
	/// Maps a KeyCode to every KeyCode that stands in for it. InputMatrix adds an entry holding
	/// just the key the first time it meets one, and listeners copy the list when built, so later
	/// edits reach only listeners built afterwards.
	/// </summary>
	public static Dictionary<KeyCode, List<KeyCode>> keybinds = new Dictionary<KeyCode, List<KeyCode>> ();
	/// <summary>
	/// Same as keybinds for axis names, except that default entries for LX and LY also carry that
	/// player's DX or DY axis.
	/// </summary>
	public static Dictionary<string, List<string>> axisbinds = new Dictionary<string, List<string>> ();
	/// <summary>
	/// Remaps player numbers before binding lookup. An unseen player is added mapped to itself, and
	/// a player remapped to 0 listens on players 4 down to 1.
	/// </summary>
	public static Dictionary<int, int> playerbinds = new Dictionary<int, int> () {
	};

	public static bool useKeyboard = false;

	/// <summary>
	/// Updates left to skip; each skipped Update decrements it.
	/// </summary>
	public static int suspend = 0;

	/// <summary>
	/// Set before a firing listener's actions run, so they can read which player triggered them; -1
	/// until anything fires.
	/// </summary>
	public static int lastInputFromPlayer = -1;
	public static int lastInputType = 0;
	/// <summary>
	/// Raised by CancelLastAxis and consumed after the current axis listener's actions run.
	/// </summary>
	static bool lastAxisCancelled = false;

	/// <summary>
	/// One list per phase; a button listener is unique per KeyCode and an axis listener per control
	/// and player, each holding all actions registered for it.
	/// </summary>
	static List<InputListen> inputsToCheckButtonDown = new List<InputListen>();
	static List<InputListen> inputsToCheckButton = new List<InputListen>();
	static List<InputListen> inputsToCheckButtonUp = new List<InputListen>();
	static List<InputListen> inputsToCheckButtonRepeat = new List<InputListen>();
	static List<AxisListen> axisToCheckContinuous = new List<AxisListen>();
	static List<AxisListen> axisToCheckRepeat = new List<AxisListen>();

	public static KeyCode GetButtonKey (ControllerButton key, int player) {
		if (key == ControllerButton.MOUSE || key == ControllerButton.MOUSE2) {
			return (KeyCode)key;
		}
		int nbutton = (int)key;
		switch (player) {
		case 0:
			// Any joystick's button; InputMatrix expands player 0 across players 1 to 4.
			return (KeyCode)(330 + nbutton);
		default:
			// Joystick button codes start at 330 with 20 buttons per stick, the first 20 being
			// any joystick's, so player 2 button 3 maps to 330+40+3 = 373, as its axes are Joy2.
			return (KeyCode)(330 + (player*20) + nbutton);
		}
	}

	/// <summary>
	/// Player 2, axis 3 gives key 2003 and "Joy2 Axis 3", built once so per-frame lookups don't
	/// allocate strings.
	/// </summary>
	public static string GetAxisName (ControllerAxis axis, int player) {
		int cacheKey= player * 1000 + (int)axis;
		string name;
		if (lut.TryGetValue (cacheKey, out name)) {
			return name;
		} else {
			name = "Joy"+player+" Axis "+(int)axis;
			lut.Add (cacheKey, name);
			return name;
		}
	}

	public static bool GetButton (ControllerButton button, int player) {
		return Input.GetKey (GetButtonKey (button, player));
	}

	public static bool GetButtonDown (ControllerButton button, int player) {
		return Input.GetKeyDown (GetButtonKey (button, player));
	}

	public static bool GetButtonUp (ControllerButton button, int player) {
		return Input.GetKeyUp (GetButtonKey (button, player));
	}

	public static float GetAxis (ControllerAxis axis, int player) {
		return Input.GetAxisRaw (GetAxisName(axis, player));
	}

	/// <summary>
	/// Axis phases get null, so button registration needs a button phase.
	/// </summary>
	private static List<InputListen> getInputsToCheck (InputPhase phase) {
		switch (phase) {
		case InputPhase.ButtonDown:
			return inputsToCheckButtonDown;
		case InputPhase.Button:
			return inputsToCheckButton;
		case InputPhase.ButtonUp:
			return inputsToCheckButtonUp;
		case InputPhase.ButtonRepeat:
			return inputsToCheckButtonRepeat;
		}
		return null;
	}

	/// <summary>
	/// Meant to be called from an axis action: the listener's countdown goes back to its value
	/// before this frame and lastValidInput keeps the previous direction.
	/// </summary>
	public static void CancelLastAxis () {
		lastAxisCancelled = true;
	}

	private static List<AxisListen> getAxisToCheck (InputPhase phase) {
		switch (phase) {
		case InputPhase.AxisContinuous:
			return axisToCheckContinuous;
		case InputPhase.AxisRepeat:
			return axisToCheckRepeat;
		default:
			return null;
		}
	}

	/// <summary>
	/// SuspendThisFrame sets suspend to 1, so the next Update dispatches nothing.
	/// </summary>
	void Update () {
		if (suspend > 0) {
			suspend--;
			return;
		}
		UpdateControllers ();
	}

	void UpdateControllers () {
		UpdateControllerPhase (InputPhase.ButtonDown);
		UpdateControllerPhase (InputPhase.Button);
		UpdateControllerPhase (InputPhase.ButtonUp);
		UpdateControllerPhase (InputPhase.ButtonRepeat);
		UpdateAxises (InputPhase.AxisContinuous);
		UpdateAxises (InputPhase.AxisRepeat);
	}

	void UpdateAxises (InputPhase phase) {
		List<AxisListen> lAct = getAxisToCheck (phase);
		int count = lAct.Count;
		// Walks backwards; actions run in reverse order of registration.
		while (count-- > 0) {
			AxisListen listen = lAct [count];
			bool doIt = false;
			Vector2 xy;
			int firstCooldown = listen.cooldown;
			if (listen.input == AxisedControl.Triggers) {
				float right = 0;
				float left = 0;
				for (int i = listen.axis1.Count-1; i >= 0; i--) {
					right += Input.GetAxisRaw (listen.axis1 [i]);
				}
				for (int i = listen.axis2.Count-1; i >= 0; i--) {
					left += Input.GetAxisRaw (listen.axis2 [i]);
				}
				// Right total minus left total, so both triggers fully pressed give 0.
				xy = new Vector2 (right-left, 0);
			} else if (listen.input == AxisedControl.ShoulderButtons) {
				bool rightHeld = false;
				bool leftHeld = false;
				for (int i = listen.input1.Count-1; i >= 0; i--) {
					if (Input.GetKey (listen.input1 [i])) {
						rightHeld = true;
						break;
					}
				}
				for (int i = listen.input2.Count-1; i >= 0; i--) {
					if (Input.GetKey (listen.input2 [i])) {
						leftHeld = true;
						break;
					}
				}
				// A pressed shoulder counts as 1, so RB alone gives 1-0 = +1, as RT does, and LB
				// alone gives 0-1 = -1. Both or neither give 0.
				xy = new Vector2 ((rightHeld ? 1 : 0)-(leftHeld ? 1 : 0), 0);
			} else {
				// Sticks and d-pad sum every bound axis name, so a stick and its added d-pad axis
				// combine.
				float x = 0;
				float y = 0;
				for (int i = 0; i < listen.axis1.Count; i++) {
					x += Input.GetAxisRaw (listen.axis1 [i]);
				}
				for (int i = 0; i < listen.axis1.Count; i++) {
					y += Input.GetAxisRaw (listen.axis2 [i]);
				}
				xy = new Vector2 (x, y);
			}
			// After normalizing, xy has length 1 or 0, so the 0.5 checks below only ask whether
			// any input is present.
			xy.Normalize ();
			if (phase == InputPhase.AxisContinuous) {
				doIt = true;
			} else {
				// Trace with defaults 15 and 10: first frame held fires and sets 15; frames 2 to
				// 15 count down to 1 and stay quiet; frame 16 reaches 0, fires and sets 10; then
				// every tenth frame fires.
				doIt = xy.sqrMagnitude > 0.5f;
				if (doIt) {
					if (listen.lastInput.sqrMagnitude > 0.5f) {
						// Unit vectors with a dot of 0.1 are about 84 degrees apart, so a sharper
						// turn fires at once and restarts with repeatCooldown.
						if (Vector2.Dot (xy, listen.lastValidInput) > 0.1f) {
							if (--listen.cooldown > 0) {
								doIt = false;
								// Must be stored here because continue skips the store below.
								listen.lastInput = xy;
								continue;
							}
						}
						listen.cooldown = listen.repeatCooldown;
					} else {
						listen.cooldown = listen.firstRepeatCooldown;
					}
				} else {
					// Released input marks the listener idle, so the next press counts as a first
					// press.
					listen.cooldown = -1000;
				}
			}
			// Continuous listeners fire every frame, even with a zero vector.
			listen.lastInput = xy;
			if (doIt) {
				lastInputFromPlayer = listen.player;
				List<Action<Vector2>> lAct2 = listen.actions;
				int count2 = lAct2.Count;
				while (count2-- > 0) {
					lAct2 [count2] (xy);
				}
				// The flag is cleared only here, when an axis listener fires.
				if (lastAxisCancelled) {
					lastAxisCancelled = false;
					listen.cooldown = firstCooldown;
				} else {
					listen.lastValidInput = xy;
				}
			}
		}
	}

	void UpdateControllerPhase (InputPhase phase) {
		List<InputListen> lAct = getInputsToCheck (phase);
		int count = lAct.Count;
		while (count-- > 0) {
			// Actions can unregister listeners mid-scan, shrinking the list, so the scan stops on
			// empty and clamps the index.
			if (lAct.Count == 0)
				return;
			InputListen listen = lAct [Mathf.Min (lAct.Count - 1, count)];
			int count2 = listen.realInput.Count;
			bool doIt = false;
			// Checks bound keys last first; the first that triggers runs the actions once and ends
			// the check, so several held keys don't fire twice.
			while (count2-- > 0) {
				switch (phase) {
				case InputPhase.ButtonDown:
					// Key 323 is marked as touch and is answered by any touch in the matching
					// phase instead of a key state.
					if ((int)listen.realInput[count2] != 323) { //TOUCH
						doIt = Input.GetKeyDown (listen.realInput [count2]);
						break;
					}
					doIt = TrackTouch (TouchPhase.Began);
					break;
				case InputPhase.ButtonRepeat:
					if ((int)listen.realInput[count2] != 323) {
						doIt = Input.GetKey (listen.realInput [count2]);
					} else {
						doIt = TrackTouches ();
					}
					if (doIt) {
						if (--listen.cooldown > 0) {
							doIt = false;
							continue;
						}
						// A released listener holds -1000, so the first held frame counts down to
						// -1001, fires, and picks firstRepeatCooldown; later firings pick
						// repeatCooldown.
						listen.cooldown = listen.cooldown < -100 ? listen.firstRepeatCooldown : listen.repeatCooldown;
					} else if (Input.GetKeyUp (listen.realInput [count2])) {
						// Only a bound key let go resets the countdown; the others, not held,
						// leave the held one's countdown running.
						listen.cooldown = -1000;
					}
					break;
				case InputPhase.Button:
					if ((int)listen.realInput[count2] != 323) {
						doIt = Input.GetKey (listen.realInput [count2]);
					} else {
						doIt = TrackTouches ();
					}
					break;
				case InputPhase.ButtonUp:
					if ((int)listen.realInput[count2] != 323) {
						doIt = Input.GetKeyUp (listen.realInput [count2]);
					} else {
						doIt = TrackTouch (TouchPhase.Ended);
					}
					break;
				}
				if (doIt) {
					lastInputFromPlayer = listen.player;
					List<Action> lAct2 = listen.actions;
					int count3 = lAct2.Count;
					while (count3-- > 0) {
						// An action may remove others from this list, so indexes past the end are
						// skipped.
						if (count3 < lAct2.Count)
							lAct2 [count3] ();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// True when any current touch is in the given phase.
	/// </summary>
	bool TrackTouch (TouchPhase phase) {
		if (Input.touchCount > 0) {
			int cc = Input.touches.Length;
			while (cc-- > 0) {
				Touch t = Input.touches [cc];
				if (t.phase == phase)
					return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True while any touch is down: just begun, moving or stationary.
	/// </summary>
	bool TrackTouches () {
		if (Input.touchCount > 0) {
			int cc = Input.touches.Length;
			while (cc-- > 0) {
				Touch t = Input.touches [cc];
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The phase must be AxisContinuous or AxisRepeat, since any other phase gets a null list.
	/// </summary>
	public static void RegisterControl (InputPhase phase, AxisedControl input, int player, Action<Vector2> action, int firstRepeatCooldown = 15, int repeatCooldown = 10) {
		List<AxisListen> lAct = getAxisToCheck (phase);
		AxisListen listen = null;
		int count = lAct.Count;
		while (count-- > 0) {
			if (lAct [count].input == input && lAct [count].player == player) {
				listen = lAct [count];
				break;
			}
		}
		if (listen == null) {
			listen = new AxisListen ();
			listen.input = input;
			listen.player = player;
			switch (input) {
			case AxisedControl.LeftStick:
				listen.axis1 = AxisMatrix (ControllerAxis.LX, player);
				listen.axis2 = AxisMatrix (ControllerAxis.LY, player);	
				break;
			case AxisedControl.RightStick:
				listen.axis1 = AxisMatrix (ControllerAxis.RX, player);
				listen.axis2 = AxisMatrix (ControllerAxis.RY, player);	
				break;
			case AxisedControl.ShoulderButtons:
				listen.input1 = InputMatrix (ControllerButton.RB, player);
				listen.input2 = InputMatrix (ControllerButton.LB, player);	
				break;
			case AxisedControl.Triggers:
				listen.axis1 = AxisMatrix (ControllerAxis.RT, player);
				listen.axis2 = AxisMatrix (ControllerAxis.LT, player);	
				break;
			case AxisedControl.DPad:
				listen.axis1 = AxisMatrix (ControllerAxis.DX, player);
				listen.axis2 = AxisMatrix (ControllerAxis.DY, player);	
				break;
			}
			lAct.Add (listen);
		}
		// Registering again overwrites the cooldowns and resets the countdown for every action
		// already on this listener.
		listen.firstRepeatCooldown = firstRepeatCooldown;
		listen.repeatCooldown = repeatCooldown;
		listen.cooldown = -1000;
		listen.actions.Add (action);
	}

	// joy
	public static void RegisterControl (InputPhase phase, ControllerButton button, int player, Action action, int firstRepeatCooldown = 15, int repeatCooldown = 10) {
		// Listeners match on the KeyCode alone; since the code encodes the player, different
		// players get separate listeners.
		KeyCode input = GetButtonKey (button, player);
		List<InputListen> lAct = getInputsToCheck (phase);
		InputListen listen = null;
		int count = lAct.Count;
		while (count-- > 0) {
			if (lAct [count].input == input) {
				listen = lAct [count];
				break;
			}
		}
		if (listen == null) {
			listen = new InputListen ();
			listen.input = input;
			listen.player = player;
			listen.realInput = InputMatrix (button, player);
			lAct.Add (listen);
		}
		listen.firstRepeatCooldown = firstRepeatCooldown;
		listen.repeatCooldown = repeatCooldown;
		listen.cooldown = -1000;
		listen.actions.Add (action);
	}


	// keyboard
	public static void RegisterControl (InputPhase phase, KeyCode button, Action action, int firstRepeatCooldown = 15, int repeatCooldown = 10) {
		// Keyboard keys go through the tables as player 1, so a remap of player 1 also applies to
		// them.
		KeyCode input = button;
		List<InputListen> lAct = getInputsToCheck (phase);
		InputListen listen = null;
		int count = lAct.Count;
		while (count-- > 0) {
			if (lAct [count].input == input) {
				listen = lAct [count];
				break;
			}
		}
		if (listen == null) {
			listen = new InputListen ();
			listen.input = input;
			listen.player = 1;
			listen.realInput = InputMatrix (button, 1);
			lAct.Add (listen);
		}
		listen.firstRepeatCooldown = firstRepeatCooldown;
		listen.repeatCooldown = repeatCooldown;
		listen.cooldown = -1000;
		listen.actions.Add (action);
	}

	/// <summary>
	/// For a KeyCode the player only drives remapping and expansion; expanding player 0 repeats the
	/// same key's list four times.
	/// </summary>
	private static List<KeyCode> InputMatrix (KeyCode button, int player) {
		List<KeyCode> fullList = new List<KeyCode> ();
		int bound;
		if (playerbinds.TryGetValue (player, out bound)) {
			player = bound;
		} else
		{
			playerbinds.Add (player, player);
		}
		// Player 0 with button 3 gathers keys 413, 393, 373 and 353, from player 4 down to 1.
		if (player == 0) {
			for (int i = 4; i > 0; i--) {
				fullList.AddRange (InputMatrix (button, i));
			}
			return fullList;
		}
		KeyCode key = button;
		List<KeyCode> toreturn;
		if (!keybinds.TryGetValue (key, out toreturn)) { //NO CUSTOM PLAYER
			List<KeyCode> lic = new List<KeyCode> ();
			lic.Add (key);
			toreturn = lic;
			keybinds.Add (key, toreturn);
		}
		fullList.AddRange (toreturn);
		return fullList;
	}

	/// <summary>
	/// Same as the KeyCode overload, but the key depends on the player, so each player adds its own
	/// joystick button.
	/// </summary>
	private static List<KeyCode> InputMatrix (ControllerButton button, int player) {
		List<KeyCode> fullList = new List<KeyCode> ();
		int bound;
		if (playerbinds.TryGetValue (player, out bound)) {
			player = bound;
		} else
		{
			playerbinds.Add (player, player);
		}
		if (player == 0) {
			for (int i = 4; i > 0; i--) {
				fullList.AddRange (InputMatrix (button, i));
			}
			return fullList;
		}
		KeyCode key = GetButtonKey (button, player);
		List<KeyCode> toreturn;
		if (!keybinds.TryGetValue (key, out toreturn)) { //NO CUSTOM PLAYER
			List<KeyCode> lic = new List<KeyCode> ();
			lic.Add (key);
			toreturn = lic;
			keybinds.Add (key, toreturn);
		}
		fullList.AddRange (toreturn);
		return fullList;
	}

	/// <summary>
	/// Same resolution as InputMatrix, for axis names.
	/// </summary>
	private static List<string> AxisMatrix (ControllerAxis axis, int player) {
		List<string> fullList = new List<string> ();
		int bound;
		if (playerbinds.TryGetValue (player, out bound)) {
			player = bound;
		} else
		{
			playerbinds.Add (player, player);
		}
		if (player == 0) {
			for (int i = 4; i > 0; i--) {
				fullList.AddRange (AxisMatrix (axis, i));
			}
			return fullList;
		}
		string key = GetAxisName(axis, player);
		List<string> toreturn;
		if (!axisbinds.TryGetValue (key, out toreturn)) { //NO CUSTOM PLAYER
			List<string> lic = new List<string> ();
			lic.Add (key);
			toreturn = lic;
			axisbinds.Add (key, toreturn);
			// The d-pad axes join only when the entry is first created, so an existing axisbinds
			// entry stays as stored.
			AddOtherAxes (axis, player, toreturn);
		}
		fullList.AddRange (toreturn);
		return fullList;
	}

	/// <summary>
	/// Only LX and LY gain an extra axis; all others keep their single name.
	/// </summary>
	static void AddOtherAxes (ControllerAxis axis, int player, List<string> axes) {
		switch (axis) {
		case ControllerAxis.LX:
			axes.Add (GetAxisName(ControllerAxis.DX, player));
			break;
		case ControllerAxis.LY:
			axes.Add (GetAxisName(ControllerAxis.DY, player));
			break;
		default:
			return;
		}
	}


	public static void UnRegisterControl (InputPhase phase, ControllerButton button, int player, Action action) {
		KeyCode input = GetButtonKey (button, player);
		UnRegisterControl (phase, input, action);
	}

	/// <summary>
	/// Removes the action from the first listener found for the key and drops the listener once it
	/// has no actions left; unknown keys or actions change nothing.
	/// </summary>
	public static void UnRegisterControl (InputPhase phase, KeyCode button, Action action) {
		KeyCode input = button;
		List<InputListen> lAct = getInputsToCheck (phase);
		int count = lAct.Count;
		while (count-- > 0) {
			if (lAct [count].input == input) {
				lAct [count].actions.Remove (action);
				if (lAct [count].actions.Count == 0)
					lAct.Remove (lAct [count]);
				break;
			}
		}
	}

	/// <summary>
	/// Same as the button overload, matching on control and player.
	/// </summary>
	public static void UnRegisterControl (InputPhase phase, AxisedControl input, int player, Action<Vector2> action) {
		List<AxisListen> lAct = getAxisToCheck (phase);
		int count = lAct.Count;
		while (count-- > 0) {
			if (lAct [count].input == input && lAct [count].player == player) {
				lAct [count].actions.Remove (action);
				if (lAct [count].actions.Count == 0)
					lAct.Remove (lAct [count]);
				break;
			}
		}
	}

	public static void SuspendThisFrame () {
		suspend = 1;
	}
}
/// <summary>
/// Listener for one axis control and player. For ShoulderButtons input1 and input2 hold the right
/// and left keys; other controls use axis1 and axis2.
/// </summary>
public class AxisListen {
	public AxisedControl input;
	public List<KeyCode> input1;
	public List<KeyCode> input2;
	public List<string> axis1;
	public List<string> axis2;
	public int player;
	public int firstRepeatCooldown;
	public int repeatCooldown;
	public List<Action<Vector2>> actions = new List<Action<Vector2>> ();
	/// <summary>
	/// -1000 means idle or released; any positive value is frames left before the next repeat.
	/// </summary>
	public int cooldown = -1000;
	/// <summary>
	/// Normalized direction from the previous scan, used to tell a first press from a held one.
	/// </summary>
	public Vector2 lastInput;
	/// <summary>
	/// Direction of the last firing not cancelled, which repeats compare against.
	/// </summary>
	internal Vector2 lastValidInput;
}
/// <summary>
/// Listener for one KeyCode in one button phase.
/// </summary>
public class InputListen {
	public KeyCode input;
	public int player;
	public int firstRepeatCooldown;
	public int repeatCooldown;
	public List<Action> actions = new List<Action> ();
	public int cooldown = -1000;
	/// <summary>
	/// Every KeyCode that triggers this listener, from the binding tables at registration.
	/// </summary>
	internal List<KeyCode> realInput;
}
