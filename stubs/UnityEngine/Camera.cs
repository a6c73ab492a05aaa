// Stand-in for the Unity engine: Camera. It draws nothing; it maps screen, viewport and world
// points as the engine does, for an orthographic or a perspective view along its forward axis.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        /// <summary>Where the camera would draw instead of the screen.</summary>
        public RenderTexture targetTexture { get; set; }

        /// <summary>Half the view's height at a distance along the forward axis.</summary>
        float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            return transform.position + transform.rotation * new Vector3((p.x * 2f - 1f) * h * aspect, (p.y * 2f - 1f) * h, p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z)); }
    }
}
