// Stand-in for the Unity engine: TextMesh. It draws nothing; it keeps its text and look.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
    }
}
