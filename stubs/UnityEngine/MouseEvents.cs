// Stand-in for the Unity engine: the mouse messages (OnMouseDown, OnMouseEnter, OnMouseOver,
// OnMouseExit) sent to the collider under the finger or the mouse's first button, as each camera,
// from the highest depth down, sees it (cameras looking along +z, as this 2D game's do).
using System.Linq;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject over;

        /// <summary>Runs each frame after the input is read, before Update, as in the engine.</summary>
        internal static void Send()
        {
            bool pressed = Input.GetMouseButtonDown(0), held = Input.GetMouseButton(0);
            if (!held && over == null) return;
            GameObject hit = held ? HitAt(Input.mousePosition) : null;
            if (hit != over)
            {
                if (over) over.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                over = hit;
                if (hit) hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            if (!hit) return;
            if (pressed) hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The nearest enabled collider whose bounds hold the screen point, for the first camera that finds one.</summary>
        static GameObject HitAt(Vector3 screen)
        {
            var bounds = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).Select(c => (c.gameObject, c.bounds))
                .Concat(Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).Select(c => (c.gameObject, c.bounds))).ToArray();
            foreach (Camera cam in Object.FindObjectsOfType<Camera>().OrderByDescending(c => c.depth))
            {
                Vector3 p = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, cam.nearClipPlane));
                var hits = bounds.Where(b => p.x >= b.Item2.min.x && p.x <= b.Item2.max.x && p.y >= b.Item2.min.y && p.y <= b.Item2.max.y && b.Item2.max.z >= p.z);
                if (hits.Any()) return hits.OrderBy(b => b.Item2.min.z).First().Item1;
            }
            return null;
        }
    }
}
