// Stand-in for the Unity engine: GameObject, its components, active state and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        /// <summary>Content that isn't written (a prefab, a scene's object): see Resources.</summary>
        internal bool placeholder;
        internal int placeholderDepth;
        /// <summary>An asset (a loaded prefab) is outside the scene: it never wakes or updates.</summary>
        internal bool isAsset;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform { owner = this };
            components.Add(transform);
            if (register) Engine.Register(this);
        }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf { get { return activeSelfValue; } }

        internal bool inAsset
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) if (t.gameObject.isAsset) return true;
                return false;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue || t.gameObject.isAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Engine.ActiveSnapshot(this);
            activeSelfValue = value;
            Engine.ApplyActiveChange(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            if (c is Transform t) { t.TakeOver(transform); components[components.IndexOf(transform)] = t; transform = t; return t; }
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponentNoAdd(r) == null && !r.IsAbstract) AddComponent(r);
            if (placeholder) SerializedData.FillPlaceholderFields(c, placeholderDepth);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>On a placeholder, a component that the prefab would hold is added when asked for.</summary>
        public Component GetComponent(Type type)
        {
            var found = GetComponentNoAdd(type);
            if (found == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                found = AddComponent(type);
            return found;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)GetComponentNoAdd(typeof(T)); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelfValue) return;
            list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// <summary>
        /// Inactive objects are searched too: this loop checks no active flag, unlike Unity, whose
        /// default GetComponentInParent passes over inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// includeInactive is ignored and every object up the chain is searched; in Unity, false
        /// leaves out components on inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                list.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            return list.ToArray();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object, by reflection.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Engine.Invoke(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        /// <summary>
        /// options is not used: this object and its children are all sent with DontRequireReceiver,
        /// so no error is logged when nothing receives, where Unity logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in transform.children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Here too options is ignored, so no error is logged when no object up the chain has the
        /// method; Unity logs one under RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Finds an active object by name, or a path "a/b". A name that nothing created is an
        /// object of the scene that isn't written: it comes back as a placeholder.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (parts.Length == 1) return go;
                var found = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            if (parts.Length == 1)
                foreach (var go in Engine.objects.ToArray())
                    if (go.name == name && go.activeInHierarchy) return go;
            if (Engine.objects.Any(g => g.name == parts[parts.Length - 1] && !g.inAsset)) return null;
            return Placeholder.MakeSceneObject(name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that nothing carries, defined or not, gives an empty array here; Unity throws for
        /// a tag that isn't defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>
        /// Only a named empty object is made, with no mesh or collider components; Unity adds a
        /// mesh filter, a renderer and a collider for the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
