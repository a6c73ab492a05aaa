/*
 * On enable, shows the first child only while currentSale is non-empty and wasInSale is set, and
 * hides it on NoMoreSale. With isOnlyNoMoreSale, only the hiding applies.
 */
using UnityEngine;
using System;

public class ShowOnlyIfFlash : MonoBehaviour
{

    GameObject go;
    public bool isOnlyNoMoreSale = false;

    void Awake () {
        go = transform.GetChild(0).gameObject;
        Master.caller.Listen("NoMoreSale", onNoMoreSale);
	}

    private void onNoMoreSale()
    {
        if (!go)
        {
            return;
        }
        go.SetActive(false);
    }
	
	void OnEnable () {
        if (!isOnlyNoMoreSale)
        {
            go.SetActive(!string.IsNullOrEmpty(SaveObject.Get<Progress>().currentSale) && SaveObject.Get<Progress>().wasInSale);
        }
	}
}
