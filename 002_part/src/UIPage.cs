/*
 * A grouped page that shows and hides through messages: Show and Hide send OnShow and OnHide to
 * components such as UIReaction. Completion comes back as ReactionFinished into onFinishCallback,
 * set to ShowFinished or HideFinish. A page starts hidden after Awake2 and hides instantly on
 * "hideEverything". Showing a page group-selects it, so other pages in its group hide through
 * UnGroupSelect. destroyWhenHid destroys the enclosing UIPack after hiding.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UIPage : UIGrouped
{
    protected bool _isShown;

	public bool destroyWhenHid;

	private bool alreadyShown;

	public bool isShown
	{
		get
		{
			return _isShown;
		}
	}

	protected override void Awake2()
	{
        base.Awake2();
		_isShown = true;
		// _isShown is set true first so Hide passes its guard; noReaction skips OnHide and
		// deactivates at once.
		Hide(true, true);
		if (!(this is Transition))
		{
			UI.caller.Listen("hideEverything", onHideEverything);
		}
	}

	private void onHideEverything()
	{
		if (_isShown)
		{
			Hide(true, true);
		}
	}

	private void ShowInside(bool openGroup, bool instant = false, bool openAnyway = false)
	{
		if (!_isShown || openAnyway)
		{
			_isShown = true;
			base.gameObject.SetActive(true);
			if ((bool)GetComponent<Puppet>())
			{
				GetComponent<Puppet>().UnPoolSpecial();
			}
			Transform formerParent = null;
			onFinishCallback = ShowFinished;
			Vector3 localScale = base.transform.localScale;
			Vector3 localPosition = base.transform.localPosition;
			Quaternion localRotation = base.transform.localRotation;
			// SendMessage skips inactive objects, so a page whose parent is inactive is detached
			// to the root while OnShow is sent; its local transform is saved and restored because
			// reparenting keeps world values.
			if (!base.gameObject.activeInHierarchy)
			{
				formerParent = base.transform.parent;
				base.transform.parent = null;
			}
			SendMessage("OnShow", instant, SendMessageOptions.DontRequireReceiver);
			if (formerParent != null)
			{
				base.transform.parent = formerParent;
				base.transform.localRotation = localRotation;
				base.transform.localPosition = localPosition;
				base.transform.localScale = localScale;
			}
			if (!openGroup)
			{
				// The bitwise OR forces an instant group selection when the page's hierarchy is
				// inactive.
				GroupSelectMe(!base.gameObject.activeInHierarchy | instant);
			}
		}
	}

	private void ShowFinished()
	{
		onFinishCallback = null;
		SendMessage("OnShowFinished", SendMessageOptions.DontRequireReceiver);
	}

	public void ShowGroup(bool instant = false, bool openAnyway = false)
	{
		ShowInside(true, instant, openAnyway);
	}

	public virtual void Show(bool instant = false, bool openAnyway = false)
	{
		ShowInside(false, instant, openAnyway);
		alreadyShown = true;
	}

	public virtual void Hide(bool instant = false, bool noReaction = false)
	{
		// Also runs for a page already marked hidden that is still active, when instant, to switch
		// it off.
		if (_isShown || (instant && base.gameObject.activeSelf))
		{
			Transform formerParent = null;
			if (!base.gameObject.activeInHierarchy)
			{
				formerParent = base.transform.parent;
				base.transform.parent = null;
				instant = true;
			}
			base.gameObject.SetActive(true);
			// Reset before OnHide: a UIReaction starting a non-instant animation sends
			// Interrupted, and only then does the hide wait for ReactionFinished.
			interrupted = false;
			if (!noReaction)
			{
				SendMessage("OnHide", instant, SendMessageOptions.DontRequireReceiver);
			}
			if (!interrupted)
			{
				// With no reaction interrupting, Hide finishes now even if instant was false.
				instant = true;
			}
			_isShown = false;
			if (instant)
			{
				if (!noReaction)
				{
					HideFinish();
				}
				else
				{
					base.gameObject.SetActive(false);
					// alreadyShown keeps the startup hide in Awake2 from destroying a pack whose
					// page was never shown.
					if ((bool)GetComponentInParent<UIPack>() && destroyWhenHid && alreadyShown)
					{
						UnityEngine.Object.Destroy(GetComponentInParent<UIPack>().gameObject);
						Resources.UnloadUnusedAssets();
					}
				}
			}
			else
			{
				onFinishCallback = HideFinish;
			}
			if (formerParent != null)
			{
				base.transform.parent = formerParent;
			}
		}
	}

	private void HideFinish()
	{
		SendMessage("OnHideFinished", SendMessageOptions.DontRequireReceiver);
		base.gameObject.SetActive(false);
		if ((bool)GetComponentInParent<UIPack>() && destroyWhenHid)
		{
			UnityEngine.Object.Destroy(GetComponentInParent<UIPack>().gameObject);
			Debug.Log("UnloadUnusedAssets OnHideFinish " + base.name);
			Resources.UnloadUnusedAssets();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Cancels the Awake2 registration with the same method group; Transition pages never
		// registered, so nothing matches for them.
		UI.caller.CancelListen("hideEverything", onHideEverything);
	}

	protected override void UnGroupSelect(bool instant = false)
	{
		Hide(instant);
	}
}
