// Stand-in for the Unity engine: UnityEngine.Object, its null once destroyed, Instantiate and
// Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// The flag is ignored in this stub; Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, Tuple.Create(position, rotation)); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, Tuple.Create(position, rotation)); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> at)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedData.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(sourceGo, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    SerializedData.CopyFields(pair.Key, pair.Value, map);
            clone.name = sourceGo.name + "(Clone)";
            Transform t = clone.transform;
            if (at != null) { t.position = at.Item1; t.rotation = at.Item2; }
            // With a parent but no position, the worldPositionStays argument is dropped here, so
            // the clone keeps its local pose under the parent; Unity keeps the original's world
            // pose when that argument is true.
            if (parent != null) t.SetParent(parent, worldPositionStays && at != null, false);
            Engine.Register(clone);
            Engine.Activate(clone);
            return map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            go.placeholder = source.placeholder;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(go.transform, false, false);
            }
            return go;
        }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    /// <summary>Unity's field serialization, used by Instantiate and by the placeholders.</summary>
    internal static class SerializedData
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Auto-property backing fields are skipped even when marked [field:
                    // SerializeField], which Unity does serialize.
                    if (f.GetCustomAttribute<System.Runtime.CompilerServices.CompilerGeneratedAttribute>() != null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays and lists of lists pass this check; Unity serializes neither.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable;
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null string, array, list or serializable class stays null in the copy; Unity's
            // serializer gives empty ones instead.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10) return value;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!IsSerializableType(t)) return value;
            object clone = t.IsValueType ? value : Activator.CreateInstance(t, true);
            foreach (var f in SerializedFields(t))
                f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        /// <summary>
        /// What a prefab's component holds once loaded: empty serialized strings, arrays, lists and
        /// serializable classes are never null, and references to engine objects point at
        /// placeholders.
        /// </summary>
        public static void FillPlaceholderFields(Component c, int depth)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null && !(f.GetValue(c) is Object o && !o)) continue;
                object v = EmptyValue(f.FieldType, f.Name, c, depth, 0);
                if (v != null) f.SetValue(c, v);
            }
        }

        static object EmptyValue(Type t, string fieldName, Component owner, int depth, int nesting)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (depth > 3) return null;
                if (t == typeof(GameObject)) return owner.transform.FindOrMake(fieldName).gameObject;
                if (t == typeof(Transform)) return owner.transform.FindOrMake(fieldName);
                if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                {
                    if (t != owner.GetType())
                    {
                        var here = owner.gameObject.GetComponentNoAdd(t);
                        if (here != null) return here;
                    }
                    var child = owner.transform.FindOrMake(fieldName).gameObject;
                    return child.GetComponentNoAdd(t) ?? child.AddComponent(t);
                }
                if (!t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(t) && t != typeof(Object))
                {
                    var asset = (Object)Activator.CreateInstance(t);
                    asset.name = fieldName;
                    return asset;
                }
                return null;
            }
            if (!t.IsValueType && !t.IsAbstract && IsSerializableType(t) && nesting < 5 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object inst = Activator.CreateInstance(t, true);
                foreach (var f in SerializedFields(t))
                {
                    if (f.GetValue(inst) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var v = EmptyValue(f.FieldType, f.Name, owner, depth, nesting + 1);
                    if (v != null) f.SetValue(inst, v);
                }
                return inst;
            }
            return null;
        }
    }
}
