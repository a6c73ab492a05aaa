/*
 * Pushes a left- or right-anchored tk2d camera anchor inward by the screen's safe-area inset, and
 * recomputes whenever the orientation changes.
 */
using UnityEngine;
[ExecuteInEditMode]
public class OffsetIfIphoneX : MonoBehaviour
{
    Rect totalScreen;
    tk2dCameraAnchor anchor;
    Vector2 originalAnchor;
    bool isLeft;
    float diff;
    ScreenOrientation orientation;

    private void Awake()
    {
        totalScreen = new Rect(new Vector2(0, 0), new Vector2(Screen.width, Screen.height));
        anchor = GetComponent<tk2dCameraAnchor>();
        // Stored once, so each recompute starts from the authored offset instead of stacking onto
        // the last one.
        originalAnchor = anchor.AnchorOffsetPixels;
        isLeft = anchor.AnchorPoint == tk2dBaseSprite.Anchor.LowerLeft || anchor.AnchorPoint == tk2dBaseSprite.Anchor.MiddleLeft || anchor.AnchorPoint == tk2dBaseSprite.Anchor.UpperLeft;
        UpdateOffset();
    }

    void UpdateOffset()
    {
        diff = isLeft ? Screen.safeArea.min.x - totalScreen.min.x : Screen.safeArea.max.x - totalScreen.max.x;
        orientation = Screen.orientation;
        // The inset applies only when it is at least 20 pixels and the anchor's side matches the
        // orientation: left anchors in LandscapeLeft, right anchors otherwise. In every other case
        // the original offset is restored.
        if (Mathf.Abs(diff) < 20 || isLeft != (orientation == ScreenOrientation.LandscapeLeft)) diff = 0;
        // Large insets are reduced by 60: a 90 pixel left inset gives 30, and a -100 right inset
        // gives -40.
        if (diff > 70)
        {
            diff -= 60;
        }
        else if (diff < -70)
        {
            diff += 60;
        }
        anchor.AnchorOffsetPixels = originalAnchor + new Vector2(diff,0);
    }

    // Update is called once per frame
    void Update()
    {
        if (orientation != Screen.orientation) UpdateOffset();
    }
}
