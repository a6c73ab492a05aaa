// Stand-in for UnityEngine.Gizmos: editor drawing; nothing is drawn, the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
