// Stand-in for 2D Toolkit (tk2d): the camera and the anchors that hold objects at a point of its
// view (a corner, an edge's middle, the centre), offset by a number of screen pixels.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor { get; set; } = 1f;
    /// <summary>The least zoom the game lets the camera take.</summary>
    public float minZoom { get; set; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
    public tk2dBaseSprite.Anchor AnchorPoint { get; set; } = tk2dBaseSprite.Anchor.UpperLeft;
    public Vector2 AnchorOffsetPixels { get; set; }

    void LateUpdate()
    {
        if (AnchorCamera == null) return;
        int a = (int)AnchorPoint;
        var view = new Vector3(a % 3 * 0.5f, a / 3 * 0.5f, 0f);
        Vector3 at = AnchorCamera.ViewportToWorldPoint(view);
        Vector3 pixel = AnchorCamera.ViewportToWorldPoint(view + new Vector3(1f / AnchorCamera.pixelWidth, 1f / AnchorCamera.pixelHeight, 0f)) - at;
        transform.position = new Vector3(at.x + AnchorOffsetPixels.x * pixel.x, at.y + AnchorOffsetPixels.y * pixel.y, transform.position.z);
    }
}
