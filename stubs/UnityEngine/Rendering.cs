// Stand-in for the Unity engine: renderers, materials and art. They draw nothing; they keep the
// state that the code sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material material_;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity reports whether any camera sees the renderer; here it is only enabled and active.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Taken from the transform alone, not from the mesh or sprite as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        /// <summary>
        /// With nothing assigned this stub makes a material, where Unity gives null.
        /// </summary>
        public Material sharedMaterial { get { return material_ ?? (material_ = new Material((Shader)null) { name = name }); } set { material_ = value; } }
        /// <summary>
        /// Unity copies the shared material into an instance owned by this renderer on first
        /// access; here it is the same object as sharedMaterial.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { material_ = value; } }
        /// <summary>
        /// Only the first slot is kept; Unity keeps one material per slot.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material_ = value[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else properties[name] = value; }
        public Color GetColor(string name) { return name == "_Color" ? color : properties.TryGetValue(name, out var v) ? (Color)v : Color.clear; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; else properties[name] = value; }
        public Texture GetTexture(string name) { return name == "_MainTex" ? mainTexture : properties.TryGetValue(name, out var v) ? (Texture)v : null; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        /// <summary>
        /// Unity answers from the shader's declared properties; here only properties already set,
        /// plus _Color and _MainTex, count.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void EnableKeyword(string keyword) { properties["kw:" + keyword] = true; }
        public void DisableKeyword(string keyword) { properties.Remove("kw:" + keyword); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void SetPixel(int x, int y, Color color) { (pixels ?? (pixels = new Color[width * height]))[y * width + x] = color; }
        /// <summary>Would send the pixels to the graphics card; nothing draws here.</summary>
        public void Apply() { }
    }

    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Default }

    /// <summary>A texture a camera draws into; nothing is drawn here, it keeps its size and format.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }
        /// <summary>
        /// The pivot is ignored, and bounds are the rect size in pixels around the origin; Unity
        /// divides the rect by pixels per unit (100 by default) and offsets it by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public float time { get; set; }
        public int particleCount { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; isPaused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return isPlaying || particleCount > 0; }

        // The modules, as in the engine, are handles on the system: a copy held in a variable
        // still sets the system's own state.
        readonly List<Transform> planes = new List<Transform>();
        bool emissionEnabled = true;
        MinMaxCurve forceX;
        public Color startColor { get; set; } = Color.white;
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value.color; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        /// <summary>The planes the particles bounce off, by slot.</summary>
        public struct CollisionModule
        {
            readonly ParticleSystem system;
            internal CollisionModule(ParticleSystem system) { this.system = system; }
            public int planeCount { get { return system.planes.Count; } }
            public void SetPlane(int index, Transform transform)
            {
                while (system.planes.Count <= index) system.planes.Add(null);
                system.planes[index] = transform;
            }
            public Transform GetPlane(int index) { return index < system.planes.Count ? system.planes[index] : null; }
        }

        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal ForceOverLifetimeModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve x { get { return system.forceX; } set { system.forceX = value; } }
        }
    }
}
