// Stand-in for TextMesh Pro (TMPro): the events that texts raise.
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace TMPro
{
    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
    }

    public class FastAction<A>
    {
        readonly List<Action<A>> actions = new List<Action<A>>();
        /// <summary>
        /// Adds a handler again if it is already there, unlike TMP, which ignores a duplicate.
        /// </summary>
        public void Add(Action<A> rhs) { actions.Add(rhs); }
        public void Remove(Action<A> rhs) { actions.Remove(rhs); }
        public void Call(A a) { foreach (var action in actions.ToArray()) action(a); }
    }
}
