// Stand-in for the Unity engine: IMGUI's GUIStyle and GUIStyleState, how a control looks, and
// FontStyle. Nothing is drawn; they keep what is set.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}
