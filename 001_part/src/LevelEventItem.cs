/*
 * Calls Touched once when x drops below 200, and pools the object once x goes below -500.
 */
using UnityEngine;

public class LevelEventItem : Base
{
    private bool hasBeenTouched = false;
    public float strength;

    public int id;

    void Update()
    {
        if (x < 200 && !hasBeenTouched)
        {
            // Set before calling Touched so the call happens only once, not every frame that x
            // stays below 200.
            hasBeenTouched = true;
            Touched();
        }

        if (x < -500)
        {
            pup.Pool();
        }
    }

    protected virtual void Touched()
    {
        SaveObject.Get<Progress>().listOfCaughtSpecials.Add(id);
    }
}
