using UnityEngine;
using DG.Tweening;

/// <summary>
/// Once initialDelay has passed, the x and y scale pulse forever around where they started, each
/// leg with its own time and ease; enabling plays the loop and disabling pauses it.
/// </summary>
public class UILoopScaleWiggle : MonoBehaviour {

	public float wiggleTime1 = 0.35f;
	public float wiggleTime2 = 0.35f;
	public float wiggleAmp = 0.1f;
    public float initialDelay = 0;

	public Ease wiggleEase1 = Ease.InOutQuad;
	public Ease wiggleEase2 = Ease.InOutQuad;

    Sequence twe;

	void Awake(){	
        twe = DOTween.Sequence();
        twe.SetDelay(initialDelay);
        twe.OnComplete(delegate(){
    		twe = DOTween.Sequence();

    		var startScale = transform.localScale;
    		// The full amplitude is used on each side. With scale 1 and wiggleAmp 0.1, the scale
    		// runs from 0.9 to 1.1. The return leg reads this lowered scale.
    		transform.localScale = transform.localScale-new Vector3(wiggleAmp, wiggleAmp, 0);
    		twe.Append(transform.DOScale(startScale + new Vector3(wiggleAmp, wiggleAmp, 0), wiggleTime1).SetEase(wiggleEase1));
    		twe.Append(transform.DOScale(transform.localScale, wiggleTime2).SetEase(wiggleEase2));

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
