/*
 * Deactivates its object during Awake once Progress.reachedBag is set.
 */
using UnityEngine;

public class ShowOnlyIfEnding : MonoBehaviour
{
    void Awake()
    {
        if (SaveObject.Get<Progress>().reachedBag)
        {
            gameObject.SetActive(false);
        }
    }
}
