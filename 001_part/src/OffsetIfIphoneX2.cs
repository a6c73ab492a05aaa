/*
 * On narrow aspect ratios (below 0.9), shifts both ends of the slide 300 units right, once at
 * wake.
 */
using UnityEngine;
[ExecuteInEditMode]
public class OffsetIfIphoneX2 : MonoBehaviour
{
    void Awake ()
    {
        if (ScaleWithCamera.GetRatio() < 0.9f)
        {
            GetComponent<UIReactionSlide>().end.x += 300;
            GetComponent<UIReactionSlide>().begin.x += 300;
        }
    }
}
