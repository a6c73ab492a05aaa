/*
 * Sways the object sideways on a sine wave, advancing the phase by frequency once per frame, so
 * the speed depends on frame rate. X is clamped to between -150 and 100, and any exception turns
 * the component off.
 */
using UnityEngine;

public class MoveLeftNRight : MonoBehaviour
{
    private void Update()
    {
        try
        {
            this.floatDiff = Mathf.Sin(this.phase) * this.amplitude;
            this.phase += this.frequency;
            Vector3 localPosition = base.transform.localPosition;
            localPosition.x = Mathf.Clamp(this.floatDiff, -150f, 100f);
            base.transform.localPosition = localPosition;
        }
        catch
        {
            base.enabled = false;
        }
    }

    public float amplitude = 16f;

    public float frequency = 0.18f;

    public float phase = 0.5f;

    private float floatDiff;
}
