// Stand-in for the Unity engine: Input, fed by the host's presses, touches and axes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get { return position; } }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>Keys with the engine's numbers (Mouse0 is 323, joystick buttons from 330, 20 a stick).</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        Joystick1Button0 = 350, Joystick2Button0 = 370, Joystick3Button0 = 390, Joystick4Button0 = 410
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<KeyValuePair<Vector2?, bool>> touchQueue = new List<KeyValuePair<Vector2?, bool>>();
        static Touch[] current = new Touch[0];
        static Vector2 pointer;

        /// <summary>
        /// Stored only: this stub tracks a single touch, finger 0, whatever the setting, where
        /// Unity reports several fingers at once when it is on.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get { return pointer; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        /// <summary>
        /// Returns the raw value the host set, with no smoothing, and 0 for an unknown axis; Unity
        /// smooths input-manager axes and throws for an axis that isn't set up.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        internal static void QueueKey(KeyCode key, bool press) { queued.Add(new KeyValuePair<KeyCode, bool>(key, press)); }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void QueueTouch(Vector2? position, bool press) { touchQueue.Add(new KeyValuePair<Vector2?, bool>(position, press)); }

        /// <summary>
        /// Applies what the host queued since the last frame; a key pressed and released before
        /// one frame went by is down this frame and up the next, as a real tap.
        /// </summary>
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            var seen = new HashSet<KeyCode>();
            foreach (var e in queued.ToArray())
            {
                if (!seen.Add(e.Key)) break;
                queued.Remove(e);
                if (e.Value) { if (held.Add(e.Key)) down.Add(e.Key); }
                else if (held.Remove(e.Key)) up.Add(e.Key);
            }
            UpdateTouch();
        }

        static void UpdateTouch()
        {
            var t = current.Length > 0 ? current[0] : default(Touch);
            bool wasDown = current.Length > 0 && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
            current = new Touch[0];
            if (wasDown) { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; current = new[] { t }; }
            if (touchQueue.Count == 0) return;
            var e = touchQueue[0];
            touchQueue.RemoveAt(0);
            Vector2 pos = e.Key ?? pointer;
            if (e.Value && !wasDown)
            {
                current = new[] { new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began, tapCount = 1 } };
                if (simulateMouseWithTouches) { held.Add(KeyCode.Mouse0); down.Add(KeyCode.Mouse0); }
            }
            else if (e.Value)
            {
                current = new[] { new Touch { fingerId = 0, position = pos, deltaPosition = pos - pointer, phase = TouchPhase.Moved, tapCount = 1 } };
            }
            else if (wasDown)
            {
                current = new[] { new Touch { fingerId = 0, position = pos, phase = TouchPhase.Ended, tapCount = 1 } };
                if (simulateMouseWithTouches && held.Remove(KeyCode.Mouse0)) up.Add(KeyCode.Mouse0);
            }
            pointer = pos;
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); queued.Clear(); axes.Clear(); touchQueue.Clear();
            current = new Touch[0];
        }
    }
}
