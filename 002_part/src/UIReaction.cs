/*
 * Plays one DOTween tween in answer to UI messages such as OnShow, OnHide, OnHighlight and
 * OnSelect, filtered by trigger and condition. Subclasses build the tween in OnCalled. Bilateral
 * triggers play it forward on one event and backwards on the opposite one. Starting a reaction
 * kills running tweens of same-class peers on the object. A non-instant start sends Interrupted so
 * the item waits, and the last interrupting reaction to complete sends ReactionFinished. Tweens
 * pause on "Freeze" and on disable, and resume on "Unfreeze" or enable only if they were playing.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class UIReaction : MonoBehaviour
{
	protected GameObject myItem;

	public ReactionTrigger trigger;

	public ReactionCondition condition;

	protected Tweener tween;

	/// <summary>
	/// When false, this reaction neither sends Interrupted nor holds back ReactionFinished for its
	/// peers.
	/// </summary>
	protected bool interrupt = true;

	private string name2;

	/// <summary>
	/// Whether the tween was playing when paused, so that resuming restarts only tweens that were
	/// running.
	/// </summary>
	private bool playing;

	protected bool reacting;

	/// <summary>
	/// When true, OnDisable leaves the tween running.
	/// </summary>
	protected bool doAnyway;

	protected virtual void Awake()
	{
		// Skipped on objects with a UIClassModel, which leaves myItem to a SetMyItem call.
		if (myItem == null && GetComponent<UIClassModel>() == null)
		{
			SetMyItem(base.gameObject);
		}
		// Method groups give delegates equal to those passed to CancelListen in OnDestroy.
		UI.caller.Listen("Freeze", OnFreeze);
		UI.caller.Listen("Unfreeze", OnUnFreeze);
		name2 = base.name;
	}

	protected virtual void OnDestroy()
	{
		UI.caller.CancelListen("Freeze", OnFreeze);
		UI.caller.CancelListen("Unfreeze", OnUnFreeze);
	}

	private void OnUnFreeze()
	{
		if (tween != null && playing)
		{
			tween.Play();
		}
	}

	private void OnFreeze()
	{
		if (tween != null)
		{
			playing = tween.IsPlaying();
			tween.Pause();
		}
	}

	protected virtual void OnCalled(bool instant, bool onlyFetchTweens = false)
	{
	}

	private bool isBilateral
	{
		get
		{
			// These four triggers reverse one tween on the opposite event rather than building a
			// second one.
			return trigger == ReactionTrigger.AvailableUnavailable || trigger == ReactionTrigger.HighlightUnHighlight || trigger == ReactionTrigger.ShowHide || trigger == ReactionTrigger.SelectUnselect;
		}
	}

	private void OnCalledWrapped(bool instant)
	{
		if (ConditionNotMet(instant))
		{
			return;
		}
		CancelMyPeers();
		reacting = true;
		// An existing tween is replayed forward instead of being rebuilt; an instant call jumps to
		// its end, which fires OnComplete.
		if (tween != null)
		{
			tween.PlayForward();
			tween.OnComplete(OnComplete);
			if (instant)
			{
				tween.Complete();
			}
			return;
		}
		// Otherwise the subclass is expected to build a new tween into the tween field.
		OnCalled(instant);
		if (tween != null)
		{
			tween.OnComplete(OnComplete);
			if (instant)
			{
				tween.Complete();
			}
		}
	}

	/// <summary>
	/// None always passes; Instant passes only instant calls and NonInstant only animated ones; any
	/// other value fails.
	/// </summary>
	protected bool ConditionNotMet(bool instant)
	{
		if (condition == ReactionCondition.None)
		{
			return false;
		}
		if (condition == ReactionCondition.Instant && instant)
		{
			return false;
		}
		if (condition == ReactionCondition.NonInstant && !instant)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unlike the forward path, the reverse path ignores condition.
	/// </summary>
	private void OnCalledReverseWrapped(bool instant)
	{
		CancelMyPeers();
		reacting = true;
		if (tween != null)
		{
			tween.PlayBackwards();
			tween.OnRewind(OnComplete);
			return;
		}
		OnCalled(instant, true);
		if (tween != null)
		{
			tween.OnRewind(OnComplete);
			if (!instant)
			{
				// A freshly built tween is moved just short of its full duration, loops included,
				// and played backwards, so it animates from its end state to its start.
				tween.Goto(tween.Duration(true) - 0.02f, false);
				tween.PlayBackwards();
				return;
			}
			// An instant reverse rewinds to the start values, delay included, and discards the
			// tween.
			tween.Rewind(true);
			tween.Kill();
			tween = null;
		}
		else
		{
			// With no tween, undoing is left to the subclass's OnUnCalled.
			OnUnCalled(instant);
		}
	}

	protected virtual void OnUnCalled(bool instant)
	{
	}

	private void CancelMyPeers()
	{
		UIReaction[] components = GetComponents<UIReaction>();
		for (int i = components.Length; i-- > 0;)
		{
			UIReaction peer = components[i];
			// Only peers of exactly the same class are cancelled.
			if (GetType() != peer.GetType())
			{
				continue;
			}
			// A bilateral reaction keeps its own tween so it can reverse from where it stands;
			// one-way triggers kill their own running tween as well.
			if (isBilateral)
			{
				if (peer == this)
				{
					continue;
				}
			}
			peer.KillCall();
		}
	}

	/// <summary>
	/// Stops the tween where it is; EndCall below jumps to its end values instead.
	/// </summary>
	private void KillCall()
	{
		if (tween != null)
		{
			tween.OnComplete(null);
			tween.Kill();
			tween = null;
			reacting = false;
		}
	}

	protected virtual void EndCall()
	{
		if (tween != null)
		{
			tween.OnComplete(null);
			tween.Complete();
			tween = null;
			reacting = false;
		}
	}

	protected virtual void OnComplete()
	{
		// Unity's overloaded null check catches a component destroyed before its tween completed.
		if (this != null)
		{
			reacting = false;
			UIReaction[] components = GetComponents<UIReaction>();
			bool allFinished = true;
			for (int i = components.Length; i-- > 0;)
			{
				// Any interrupting peer still reacting holds back ReactionFinished; the last one
				// to complete sends it.
				if (components[i].reacting && components[i].interrupt)
				{
					allFinished = false;
					break;
				}
			}
			if (allFinished)
			{
				myItem.SendMessage("ReactionFinished", SendMessageOptions.DontRequireReceiver);
			}
			tween = null;
		}
	}

	private void OnHighlight(bool instant)
	{
		// A highlight ends a pending UnHighlight tween at its end state before anything else
		// starts.
		if (trigger == ReactionTrigger.UnHighlight)
		{
			EndCall();
		}
		if (trigger == ReactionTrigger.Highlight || trigger == ReactionTrigger.HighlightUnHighlight)
		{
			OnCalledWrapped(instant);
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnAvailable(bool instant)
	{
		if (trigger == ReactionTrigger.Available || trigger == ReactionTrigger.AvailableUnavailable)
		{
			// Always passes false here, so the forward tween animates; instant only decides
			// whether Interrupted is sent.
			OnCalledWrapped(false);
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnUnavailable(bool instant)
	{
		if (trigger == ReactionTrigger.Unavailable || trigger == ReactionTrigger.AvailableUnavailable)
		{
			OnCalledWrapped(instant);
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnUnHighlight(bool instant)
	{
		if (trigger == ReactionTrigger.UnHighlight || trigger == ReactionTrigger.HighlightUnHighlight)
		{
			if (trigger == ReactionTrigger.UnHighlight)
			{
				OnCalledWrapped(instant);
			}
			else
			{
				OnCalledReverseWrapped(instant);
			}
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnSelect(bool instant)
	{
		// The None trigger reacts to select as well.
		if (trigger == ReactionTrigger.None || trigger == ReactionTrigger.SelectUnselect)
		{
			OnCalledWrapped(instant);
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnUnSelect(bool instant)
	{
		if (trigger == ReactionTrigger.UnSelect || trigger == ReactionTrigger.SelectUnselect)
		{
			if (trigger == ReactionTrigger.UnSelect)
			{
				OnCalledWrapped(instant);
			}
			else
			{
				OnCalledReverseWrapped(instant);
			}
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnShow(bool instant)
	{
		if (trigger == ReactionTrigger.Show || trigger == ReactionTrigger.ShowHide)
		{
			OnCalledWrapped(instant);
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void OnHide(bool instant)
	{
		if (trigger == ReactionTrigger.Hide || trigger == ReactionTrigger.ShowHide)
		{
			if (trigger == ReactionTrigger.Hide)
			{
				OnCalledWrapped(instant);
			}
			else
			{
				OnCalledReverseWrapped(instant);
			}
			if (!instant)
			{
				InterruptIfNeeded();
			}
		}
	}

	private void InterruptIfNeeded()
	{
		if (interrupt)
		{
			myItem.SendMessage("Interrupted", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void SetMyItem(GameObject obj)
	{
		myItem = obj;
	}

	private void OnDisable()
	{
		if (tween != null && !doAnyway)
		{
			playing = tween.IsPlaying();
			tween.Pause();
		}
	}

	/// <summary>
	/// Drops the reference without killing the tween, so the next call builds a new one.
	/// </summary>
	private void OnHideFinished()
	{
		tween = null;
	}

	private void OnEnable()
	{
		if (tween != null && playing)
		{
			tween.Play();
		}
	}
}
