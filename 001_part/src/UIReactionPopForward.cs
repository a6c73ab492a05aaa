/*
 * Records the item's local z at Start. Each call snaps the item to 150 below that z and eases it
 * back over time, storing the tweener in the inherited tween field.
 */
using UnityEngine;
using DG.Tweening;

public class UIReactionPopForward : UIReaction {
	
	public float time = 0.2f;
	float myZ; 

	void Start(){
		myZ = myItem.transform.localPosition.z;
	}

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false){
		base.OnCalled(instant, onlyFetchTweens);
		var pos = myItem.transform.localPosition;
		pos.z = myZ - 150;
		myItem.transform.localPosition = pos;
		tween = myItem.transform.DOLocalMoveZ(myZ, time).SetEase(Ease.InExpo);
	}
}
