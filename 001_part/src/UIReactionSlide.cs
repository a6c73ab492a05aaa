using DG.Tweening;

/// <summary>
/// Slides the item from begin to end in its parent's space: the relative slide's settings, taken
/// as places rather than offsets from where the item stood.
/// </summary>
public class UIReactionSlide : UIReactionRelativeSlide
{
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		myItem.transform.localPosition = begin;
		tween = myItem.transform.DOLocalMove(end, time).SetEase(easing);
	}
}
