// Stand-in for the Unity engine: IMGUI's Event. During a frame's OnGUI pass, current carries the
// key that went down that frame (KeyCode.None when none did).
using System;

namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; internal set; }
        public KeyCode keyCode { get; set; }

        internal static KeyCode KeyDownThisFrame()
        {
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                if (key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKeyDown(key)) return key;
            return KeyCode.None;
        }
    }
}
