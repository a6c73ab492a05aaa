// Stand-in for the Unity engine: the host's side, what the player executable does. The example
// and the tests call it to start the game, step frames and press keys or the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Every error, exception and failed assertion logged since the last Reset.</summary>
        public static readonly List<string> errors = new List<string>();
        public static bool quitRequested;

        /// <summary>What the host puts in a scene that SceneManager loads: scene name to the work.</summary>
        public static Action<string> sceneBuilder;

        /// <summary>Runs the static [RuntimeInitializeOnLoadMethod] methods of that load type.</summary>
        public static void RunLoadMethods(RuntimeInitializeLoadType loadType, params Assembly[] assemblies)
        {
            foreach (var asm in assemblies)
                foreach (var type in asm.GetTypes())
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && attr.loadType == loadType && m.GetParameters().Length == 0) m.Invoke(null, null);
                    }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Steps until the condition holds, at most maxFrames; tells whether it held.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.Frame();
            }
            return condition();
        }

        public static void PressKey(KeyCode key) { Input.QueueKey(key, true); }
        public static void ReleaseKey(KeyCode key) { Input.QueueKey(key, false); }
        public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }

        /// <summary>A finger (and the mouse's first button) goes down at a screen point, or moves there.</summary>
        public static void Touch(Vector2 screenPoint) { Input.QueueTouch(screenPoint, true); }
        public static void Release() { Input.QueueTouch(null, false); }
        public static void Tap(Vector2 screenPoint) { Touch(screenPoint); Release(); }

        /// <summary>Clears the scene, DontDestroyOnLoad objects too, and the logged errors.</summary>
        public static void Reset()
        {
            Engine.Clear(false);
            Input.Clear();
            GUI.Clear();
            errors.Clear();
            quitRequested = false;
            Time.timeScale = 1f;
        }
    }
}
