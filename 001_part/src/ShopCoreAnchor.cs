/*
 * Marker component with no behaviour; its OnEnable hook is empty.
 */
using UnityEngine;

public class ShopCoreAnchor : MonoBehaviour {



    void OnEnable()
    {
    }	
}
