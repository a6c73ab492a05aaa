/*
 * Bobs the object up and down on a sine wave that advances the phase by frequency each frame. Y is
 * held at cutoff whenever the wave dips below it, and any exception turns the component off.
 */
using UnityEngine;

public class MoveUpNDown : MonoBehaviour
{
    private void Update()
    {
        try
        {
            this.floatDiff = Mathf.Sin(this.phase) * this.amplitude;
            this.phase += this.frequency;
            Vector3 localPosition = base.transform.localPosition;
            localPosition.y = Mathf.Max(this.cutoff, this.floatDiff);
            // While y is held at cutoff, the phase jumps an extra accelWhenCutoff each frame. With
            // cutoff 0, the lower half of the wave is flattened and then skipped through faster.
            if (localPosition.y == this.cutoff)
            {
                this.phase += this.accelWhenCutoff;
            }
            base.transform.localPosition = localPosition;
        }
        catch
        {
            base.enabled = false;
        }
    }

    public float amplitude = 16f;

    public float frequency = 0.18f;

    public float phase = 1f;

    private float floatDiff;

    public float cutoff;

    public float accelWhenCutoff;
}
