using UnityEngine;
using DG.Tweening;

public class UIReactionGlowMeOnShow : UIReaction {
	tk2dBaseSprite rays;
	tk2dBaseSprite glow;

	protected override void Awake() {
		base.Awake();
	    if(transform.Find("rays")) rays = transform.Find("rays").GetComponent<tk2dBaseSprite>();
	    if(transform.Find("glow")) glow = transform.Find("glow").GetComponent<tk2dBaseSprite>();
	}

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false){
		base.OnCalled(instant, onlyFetchTweens);
        ShowCardFlipGlow();
	}

    void ShowCardFlipGlow(){
        // The item moves 10 closer to the camera and is never moved back here.
        transform.Translate(new Vector3(0,0,-10));
        if(rays != null){
	        rays.transform.rotation = new Quaternion();
	        // Rays are optional. They spin 60 degrees while growing for 0.1 seconds and then
	        // shrink.
	        rays.transform.DORotate(new Vector3(0,0,60), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.1f);
	        rays.transform.localScale = new Vector3(0,0,1);
	        rays.transform.DOScale(1, 0.1f).SetEase(Ease.OutQuart);
	        rays.transform.DOScale(0, 0.25f).SetDelay(0.1f).SetEase(Ease.InQuart);
	    }
        // Glow is required. When its fade ends, the page on this object is hidden.
        glow.color = new Color(1,1,1,1);
        glow.DOColor(new Color(1,1,1,0), 0.3f).SetEase(Ease.InQuad).OnComplete(delegate{            
            GetComponent<UIPage>().Hide(true);
        });
    }
}
