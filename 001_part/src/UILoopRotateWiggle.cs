using UnityEngine;
using DG.Tweening;

/// <summary>
/// Once initialDelay has passed, the z rotation rocks forever on either side of where it started,
/// each leg with its own time and ease; enabling plays the loop and disabling pauses it.
/// </summary>
public class UILoopRotateWiggle : MonoBehaviour {

	public float wiggleTime1 = 0.35f;
	public float wiggleTime2 = 0.35f;
	public float wiggleAmp = 5;
	public float initialDelay = 0;

	public Ease wiggleEase1 = Ease.InOutQuad;
	public Ease wiggleEase2 = Ease.InOutQuad;

    Sequence twe;

    void Awake(){	
        twe = DOTween.Sequence();
        twe.SetDelay(initialDelay);
        twe.OnComplete(delegate(){
    		twe = DOTween.Sequence();

    		// Rotates back by the amplitude, then forward by twice it. With wiggleAmp 5, z runs
    		// from -5 to +5 degrees around the start.
    		transform.Rotate(new Vector3(0,0,-wiggleAmp));
    		twe.Append(transform.DORotate(transform.rotation.eulerAngles+new Vector3(0,0,wiggleAmp*2), wiggleTime1, RotateMode.Fast).SetEase(wiggleEase1));
    		twe.Append(transform.DORotate(transform.rotation.eulerAngles, wiggleTime2, RotateMode.Fast).SetEase(wiggleEase2));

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
