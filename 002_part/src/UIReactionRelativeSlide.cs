/*
 * Slides the item between two offsets from the local position captured in SetMyItem, first
 * snapping to begin and then tweening to end.
 */
using DG.Tweening;
using UnityEngine;

public class UIReactionRelativeSlide : UIReaction
{
	public float time = 0.2f;
	public Ease easing = Ease.Linear;
	public Vector3 begin = new Vector3(0,0,0);
	public Vector3 end = new Vector3(0,0,0);
	private Vector3 initPos;
	public override void SetMyItem(GameObject obj)
	{
		base.SetMyItem(obj);
		// This position is taken once, so later slides don't drift.
		initPos = myItem.transform.localPosition;
	}
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		myItem.transform.localPosition = initPos + begin;
		tween = myItem.transform.DOLocalMove(initPos + end, time).SetEase(easing);
	}
}
