/*
 * Each frame shows the remaining double-money time formatted by UI.Timify, with its icon, while
 * time is left and playerStats.doubleMoney is set; otherwise it blanks both.
 */
using UnityEngine;
using TMPro;

public class ShowDoubleMoneyTimeLeft : MonoBehaviour {
    TextMeshPro text;
    Renderer spr;

    void Awake()
    {
        text = GetComponent<TextMeshPro>();
        spr = GetComponentInChildren<tk2dSprite>().GetComponent<Renderer>();
    }
	
	void Update () {
        var timeLeft = (int)SaveObject.Get<Times>().doubleMoneyTimeLeft;
        if (timeLeft > 0 && GameMaster.playerStats.doubleMoney)
        {
            text.text = UI.Timify(timeLeft);
            spr.enabled = true;
        }
        else
        {
            text.text = "";
            spr.enabled = false;
        }
	}
}
