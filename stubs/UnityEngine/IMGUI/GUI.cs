// Stand-in for the Unity engine: IMGUI's GUI, the immediate-mode controls that OnGUI draws. It
// draws nothing. Each frame's OnGUI pass records the controls in the order they are drawn; the
// host's side reads the last pass, presses a control (on the next pass a button's call returns
// true, a toggle's returns the other value, a text field takes the keyboard focus) and types into
// the focused text field (its call returns the typed text on the next pass). A control is known
// from one pass to the next by its place in that order, as the engine knows it by its control id.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>A control a pass drew: Label, Button, TextField or Toggle, with its text (a field's value) and name.</summary>
        public class Control
        {
            public string kind, text, name;
            public bool on;
            public Rect rect;
            internal int index;
        }

        static List<Control> drawing = new List<Control>();
        static string nextName, focusName = "", typed, typing;
        static int focus = -1, pressed = -1, pressing = -1;

        /// <summary>The controls that the last finished pass drew.</summary>
        public static IReadOnlyList<Control> controls { get; private set; } = new Control[0];

        public static void Press(Control control) { pressed = control.index; }
        public static void Type(string text) { typed = text; }

        public static void SetNextControlName(string name) { nextName = name; }
        public static string GetNameOfFocusedControl() { return focusName; }

        public static void Label(Rect position, string text) { Draw("Label", position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
        public static bool Button(Rect position, string text) { return Draw("Button", position, text).index == pressing; }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }

        public static bool Toggle(Rect position, bool value, string text)
        {
            var c = Draw("Toggle", position, text);
            c.on = value;
            return c.index == pressing ? !value : value;
        }

        public static string TextField(Rect position, string text)
        {
            var c = Draw("TextField", position, text);
            if (c.index == pressing) focus = c.index;
            if (c.index == focus)
            {
                focusName = c.name;
                if (typing != null) { c.text = typing; typing = null; }
            }
            return c.text;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }

        static Control Draw(string kind, Rect rect, string text)
        {
            var c = new Control { kind = kind, rect = rect, text = text, name = nextName ?? "", index = drawing.Count };
            nextName = null;
            drawing.Add(c);
            return c;
        }

        internal static void BeginPass()
        {
            Event.current = new Event { keyCode = Event.KeyDownThisFrame() };
            drawing = new List<Control>();
            pressing = pressed;
            typing = typed;
            pressed = -1;
            typed = null;
        }

        internal static void EndPass() { controls = drawing; }

        internal static void Clear()
        {
            controls = drawing = new List<Control>();
            focusName = "";
            focus = pressed = -1;
            typed = nextName = null;
        }
    }
}
