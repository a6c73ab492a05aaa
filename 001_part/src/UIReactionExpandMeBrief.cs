/*
 * When enabled, grows from 0.2 to full scale in 0.11 s and then calls the Puppet's Pool;
 * overrideOnEnable cancels that and grows to 8 over 0.25 s before calling Pool.
 */
using UnityEngine;
using DG.Tweening;

public class UIReactionExpandMeBrief : MonoBehaviour {

	Tweener twe;

	void OnEnable(){
		transform.localScale = new Vector3(0.2f,0.2f,1);
		twe = transform.DOScale(1f,0.11f).OnComplete(GetComponent<Puppet>().Pool).SetEase(Ease.OutQuad);
	}

	public void overrideOnEnable(){
		twe.Kill();
		transform.localScale = new Vector3(0.2f,0.2f,1);
		transform.DOScale(8f,0.25f).OnComplete(GetComponent<Puppet>().Pool).SetEase(Ease.OutQuad);
	}
}
