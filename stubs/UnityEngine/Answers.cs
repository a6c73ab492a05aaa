// Stand-in helper for the outside services' stand-ins (no engine counterpart): a service answers
// later, not inside the call, as its callbacks reach the game on a later frame in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class Answers : MonoBehaviour
    {
        static Answers instance;
        readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        /// <summary>Runs the answer in the next frame that the host steps, never in the frame it was asked in.</summary>
        internal static void NextFrame(Action answer)
        {
            if (instance == null)
            {
                var go = new GameObject("Answers") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Answers>();
            }
            instance.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        void Update()
        {
            var due = queue.Where(a => a.Key < Time.frameCount).ToArray();
            queue.RemoveAll(a => a.Key < Time.frameCount);
            foreach (var answer in due)
            {
                try { answer.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
