/*
 * Resets the item's local rotation to begin degrees about Y, zeroing X and Z, then eases it to end
 * over time seconds.
 */
using DG.Tweening;

public class UIReactionRotateY : UIReaction
{
	public float time = 0.2f;
	public Ease easing = Ease.Linear;
	public float begin;
	public float end;
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		myItem.transform.localRotation = UnityEngine.Quaternion.Euler(0,begin,0);
		tween = myItem.transform.DOLocalRotate(new UnityEngine.Vector3(0, end, 0), time, RotateMode.Fast).SetEase(easing);
	}
}
