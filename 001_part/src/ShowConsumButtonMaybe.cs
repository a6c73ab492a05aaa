using System;
using UnityEngine;

/// Shows the consumables button in the shop only if consumables are available.

public class ShowConsumButtonMaybe : MonoBehaviour
{
    GameObject myGO;
    Vector3 origPos;

    void Awake()
    {
       myGO = transform.GetChild(0).gameObject;
        origPos = myGO.transform.localPosition;
    }
    
    void OnEnable()
    {
        // The button is moved far off screen rather than disabled, so it stays active and can be
        // placed back at its original position.
        myGO.transform.localPosition = SaveObject.Get<Progress>().consumablesAvailable ? origPos : origPos + new Vector3(-500, -10000, -10000);
    }

}
