/*
 * Once initialDelay has passed, the local position swings forever between two points around where
 * it started, each leg with its own time and ease; enabling plays the loop and disabling pauses
 * it.
 */
using UnityEngine;
using DG.Tweening;

public class UILoopPositionWiggle : MonoBehaviour {

	public float wiggleTime1 = 0.35f;
	public float wiggleTime2 = 0.35f;
	public float wiggleAmpX = 0.1f;
	public float wiggleAmpY = 0.1f;
    public float initialDelay = 0;

	public Ease wiggleEase1 = Ease.InOutQuad;
	public Ease wiggleEase2 = Ease.InOutQuad;

    Sequence twe;

	void Awake(){	
        twe = DOTween.Sequence();
        twe.SetDelay(initialDelay);
        twe.OnComplete(delegate(){
    		twe = DOTween.Sequence();

    		var startPos = transform.localPosition;
    		// Starts half the amplitude below the start point and swings to half above it. With
    		// wiggleAmpX 0.1 and start x 0, x runs from -0.05 to 0.05. The return leg reads this
    		// shifted position.
    		transform.localPosition = transform.localPosition-new Vector3(wiggleAmpX * 0.5f, wiggleAmpY * 0.5f, 0);
    		twe.Append(transform.DOLocalMove(startPos + new Vector3(wiggleAmpX * 0.5f, wiggleAmpY * 0.5f, 0), wiggleTime1).SetEase(wiggleEase1));
    		twe.Append(transform.DOLocalMove(transform.localPosition, wiggleTime2).SetEase(wiggleEase2));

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
