/*
 * Pins world rotation to its Awake value, reapplied each LateUpdate after parent motion.
 */
using UnityEngine;

public class LockChildRotation : MonoBehaviour
{
    Quaternion fixedRotation;

    void Awake()
    {
        fixedRotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = fixedRotation;
    }
}
