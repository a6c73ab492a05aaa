using UnityEngine;
using DG.Tweening;

/// <summary>
/// Loops the sprite colour between color1 and color2 after initialDelay.
/// </summary>
public class UILoopColorWiggle : MonoBehaviour {

	public float wiggleTime1 = 0.35f;
	public float wiggleTime2 = 0.35f;
    public float initialDelay = 0;

	public Ease wiggleEase1 = Ease.InOutQuad;
	public Ease wiggleEase2 = Ease.InOutQuad;

    Sequence twe;

	public Color color1;
	public Color color2;

	void Awake(){	
		var spr = GetComponent<tk2dBaseSprite>();

        twe = DOTween.Sequence();
        twe.SetDelay(initialDelay);
        // The empty delayed sequence acts as a timer. The looping sequence is built only when it
        // completes, and it replaces twe.
        twe.OnComplete(delegate(){
    		twe = DOTween.Sequence();

    		spr.color = color1;
    		twe.Append(spr.DOColor(color2, wiggleTime1).SetEase(wiggleEase1));
    		twe.Append(spr.DOColor(color1, wiggleTime2).SetEase(wiggleEase2));

    		twe.SetLoops(-1);
        });
	}

	void OnEnable(){
        twe.Play();
	}

    void OnDisable(){
        twe.Pause();
    }
}
