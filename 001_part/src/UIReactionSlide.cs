using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides the item from begin to end, in its parent's space.
/// </summary>
public class UIReactionSlide : UIReaction
{
	public float time = 0.2f;
	public Ease easing = Ease.Linear;
	public Vector3 begin = new Vector3(0,0,0);
	public Vector3 end = new Vector3(0,0,0);
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		myItem.transform.localPosition = begin;
		tween = myItem.transform.DOLocalMove(end, time).SetEase(easing);
	}
}
