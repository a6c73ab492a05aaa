/*
 * Rewrites the text every frame with localized wording around the remaining saleFinish time, or
 * "0:00" when no time remains.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class FlashSaleUpdateTextWithTime : MonoBehaviour {

    TextMeshPro text;

    void Awake(){
        text = GetComponentInChildren<TextMeshPro>();
    }
    void Update () {
        if (SaveObject.Get<Times>().saleFinish > 0){
            text.text = LocalizationManager.GetTermTranslation("flash sales desc") +" "+ UI.Timify((int)SaveObject.Get<Times>().saleFinish)+" "+LocalizationManager.GetTermTranslation("flash sales desc2");
        }else{
            text.text = "0:00";
        }
    }
}
