// Stand-in for the Unity engine: IMGUI's GUIContent, what a control shows; none shows nothing.
namespace UnityEngine
{
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
    }
}
