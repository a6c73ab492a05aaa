/*
 * A screen transition driven by a movie clip's events. Show restarts the clip only if the page
 * isn't already shown, and the clip's "transition" event pauses it and reports OnShowFinished. A
 * non-instant Hide resumes playback until "transitionEnd" performs an instant hide.
 */
#pragma warning disable
using UnityEngine;

public class TransitionGAF : Transition
{
	private MovieClip mc;
	protected override void Awake2()
	{
		base.Awake2();
		mc = GetComponent<MovieClip>();
		mc.Listen("transition", onTransition);
		mc.Listen("transitionEnd", OnTransitionEnd);
	}

	private void OnTransitionEnd()
	{
		Hide(true);
	}

	public override void Show(bool instant = false, bool openAnyway = false)
	{
		if (!base.isShown)
		{
			mc.clip.gotoAndPlay(0u);
		}
		base.Show(instant, openAnyway);
	}

	public override void Hide(bool instant = false, bool noReaction = false)
	{
		if (instant)
		{
			base.Hide(instant, noReaction);
			return;
		}
		// Resumes the clip from where onTransition stopped it instead of hiding at once.
		GetComponent<MovieClip>().Play();
	}

	private void onTransition()
	{
		GetComponent<MovieClip>().Stop();
		base.SendMessage("OnShowFinished");
	}
}
