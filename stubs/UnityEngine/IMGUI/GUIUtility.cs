// Stand-in for the Unity engine's GUIUtility: the system's clipboard, kept as plain text.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
