/*
 * Snaps the item's local Z angle to begin, then tweens it to end; RotateMode.Fast takes the short
 * way, so 0 to 270 turns −90°.
 */
using DG.Tweening;

public class UIReactionRotate : UIReaction
{
	public float time = 0.2f;
	public Ease easing = Ease.Linear;
	public float begin;
	public float end;
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		myItem.transform.localRotation = UnityEngine.Quaternion.Euler(0,0,begin);
		tween = myItem.transform.DOLocalRotate(new UnityEngine.Vector3(0, 0, end), time, RotateMode.Fast).SetEase(easing);
	}
}
