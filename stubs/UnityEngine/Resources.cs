// Stand-in for the Unity engine: Resources and the placeholders that stand for content that
// isn't written (prefabs, scene objects, art).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>A prefab path gives a blank placeholder prefab named after the path, the same one each time.</summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (assets.TryGetValue(key, out var found) && found) return found;
            Object asset;
            // Unlike Unity, which returns null for a path with no asset, any path gives a made-up
            // asset here.
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Placeholder.MakePrefab(path);
                asset = typeof(Component).IsAssignableFrom(type) ? (Object)prefab.GetComponent(type) : prefab;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            return assets[key] = asset;
        }

        /// <summary>
        /// Always empty in this stub; Unity returns every asset of the type under the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        /// <summary>
        /// Does nothing here; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    internal static class Placeholder
    {
        internal static GameObject MakePrefab(string path)
        {
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
            go.isAsset = true;
            go.placeholder = true;
            Engine.Register(go);
            return go;
        }

        internal static GameObject MakeSceneObject(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            var go = new GameObject(parts[0], false);
            go.placeholder = true;
            Engine.Register(go);
            return parts.Length == 1 ? go : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}
