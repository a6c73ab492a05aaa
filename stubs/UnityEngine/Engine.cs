// Stand-in for the Unity engine: the player loop that wakes, updates and destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

        internal static void Register(GameObject go)
        {
            if (!objects.Contains(go)) objects.Add(go);
            foreach (var c in go.components)
                if (c is MonoBehaviour mb && !behaviours.Contains(mb)) behaviours.Add(mb);
            foreach (Transform child in go.transform.children.ToArray()) Register(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Runs a message with no argument; an exception is logged and the loop goes on, as in the engine.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Run(mb, m, null);
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }

        internal static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object result = Run(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            return true;
        }

        static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (ArgumentException e) { Debug.LogException(e, mb); }
            return null;
        }

        internal static bool IsLive(Behaviour b)
        {
            return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy && (!(b is MonoBehaviour mb) || mb.awoken);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (IsLive(mb) && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (var g in Hierarchy(child.gameObject)) yield return g;
        }

        /// <summary>Wakes (Awake, OnEnable) every component of an object that just entered the scene.</summary>
        internal static void Activate(GameObject root)
        {
            foreach (var go in Hierarchy(root).ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) Wake(c);
        }

        internal static Dictionary<MonoBehaviour, (bool live, bool active)> ActiveSnapshot(GameObject root)
        {
            var snap = new Dictionary<MonoBehaviour, (bool, bool)>();
            foreach (var go in Hierarchy(root))
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) snap[mb] = (IsLive(mb), go.activeInHierarchy);
            return snap;
        }

        /// <summary>Fires Awake, OnEnable and OnDisable for what an active-state or parent change switched.</summary>
        internal static void ApplyActiveChange(GameObject root, Dictionary<MonoBehaviour, (bool live, bool active)> before)
        {
            foreach (var go in Hierarchy(root).ToArray())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    before.TryGetValue(mb, out var was);
                    bool active = go.activeInHierarchy;
                    if (was.live && !IsLive(mb)) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                    if (was.active && !active) mb.StopAllCoroutines();
                    if (active && !mb.awoken) Wake(mb);
                    else if (!was.live && IsLive(mb)) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go).ToArray();
                foreach (var g in all) g.placeholder = false;
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && IsLive(mb)) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                foreach (var g in all.Reverse())
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                foreach (var g in all)
                {
                    foreach (var c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false, false);
            }
            else if (obj is Component c)
            {
                // A Transform is left in place silently, unlike Unity, which logs an error that a
                // Transform can't be destroyed.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (IsLive(mb)) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == mb);
            }
            c.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.target == mb && (method == null || i.method == method));
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(b => !b.started && IsLive(b)).ToArray();
                if (pending.Length == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.started || !IsLive(mb)) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void RunPhase(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && IsLive(mb) && FindMethod(mb.GetType(), message) != null) Call(mb, message);
        }

        static void ResumeCoroutines(Coroutine.Wait point)
        {
            foreach (var mb in behaviours.ToArray())
                foreach (var co in mb.coroutines.ToArray())
                    if (!mb.destroyed && co.Ready(point)) co.Advance();
        }

        static void RunInvokes()
        {
            foreach (var entry in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                if (!invokes.Contains(entry)) continue;
                if (entry.repeat > 0f) entry.due += entry.repeat; else invokes.Remove(entry);
                // A method that is not found is skipped silently, unlike Unity, which logs an
                // error that it couldn't be called.
                if (!entry.target.destroyed) Invoke(entry.target, entry.method, null);
            }
        }

        static void RunDestroys()
        {
            foreach (var pair in toDestroy.Where(p => p.Value <= Time.time).ToArray())
            {
                toDestroy.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        /// <summary>One frame, in the engine's order.</summary>
        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            MouseEvents.Send();
            SceneManagement.SceneManager.LoadPending();
            RunStarts();
            while (Time.TakeFixedStep())
            {
                RunPhase("FixedUpdate");
                ResumeCoroutines(Coroutine.Wait.Fixed);
            }
            Time.EndFixed();
            RunPhase("Update");
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);
            RunPhase("LateUpdate");
            GUI.BeginPass();
            // OnGUI runs once a frame here, unlike Unity, which calls it once for each GUI event,
            // Layout and Repaint at least.
            RunPhase("OnGUI");
            GUI.EndPass();
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
        }

        internal static void Clear(bool keepDontDestroy)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !(keepDontDestroy && g.dontDestroyOnLoad)).ToArray())
                DestroyNow(go);
            if (!keepDontDestroy)
            {
                invokes.Clear();
                toDestroy.Clear();
            }
        }
    }
}
