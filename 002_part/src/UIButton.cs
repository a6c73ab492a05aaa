using System.Reflection;
using UnityEngine;

/// <summary>
/// A button. A tap on its collider, or the controller's select on its highlight, selects it: its
/// reactions hear OnSelect and the front end's method named by function is called with the item
/// it submits.
/// </summary>
public class UIButton : UIGrouped
{
	/// <summary>
	/// While set (an ad playing, a tutorial pointing), only onlyEnabled can be selected.
	/// </summary>
	private static bool allDisabled;

	internal static UIButton onlyEnabled;

	public string function;

	[SerializeField]
	private bool _available = true;

	protected MethodInfo SF;

	private Object fpi;

	protected UIControl myControl;

	private bool highlighted;

	public bool available
	{
		get
		{
			return _available;
		}
		set
		{
			if (_available != value)
			{
				_available = value;
				SendMessage(value ? "OnAvailable" : "OnUnavailable", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	protected override void Awake2()
	{
		base.Awake2();
		fpi = UI.FPI;
		if (fpi != null && !string.IsNullOrEmpty(function))
		{
			SF = fpi.GetType().GetMethod(function);
		}
	}

	/// <summary>
	/// True when the button could be selected; it then takes its group's selection.
	/// </summary>
	public virtual bool Select(bool instant = false)
	{
		if (!_available || !UIControl.canControl || (allDisabled && this != onlyEnabled))
		{
			return false;
		}
		CleanSelect(instant);
		return true;
	}

	/// <summary>
	/// The selection itself, once Select found the button selectable.
	/// </summary>
	protected virtual void CleanSelect(bool instant)
	{
		GroupSelectMe(instant);
		SendMessage("OnSelect", instant, SendMessageOptions.DontRequireReceiver);
		Invoke();
	}

	public virtual void UnSelect(bool instant = false)
	{
		SendMessage("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
	}

	protected override void UnGroupSelect(bool instant = false)
	{
		UnSelect(instant);
	}

	public void Invoke()
	{
		if (SF != null)
		{
			SF.Invoke(fpi, new object[] { GetItemToSubmit() });
		}
	}

	protected virtual UIItem GetItemToSubmit()
	{
		return this;
	}

	public virtual void SetMyControl(UIControl myControl)
	{
		this.myControl = myControl;
	}

	internal virtual void Highlight(bool instant = false)
	{
		highlighted = true;
		if (myControl != null)
		{
			myControl.HighlightChanged(this);
		}
		SendMessage("OnHighlight", instant, SendMessageOptions.DontRequireReceiver);
	}

	internal virtual void UnHighlight(bool instant = false)
	{
		highlighted = false;
		SendMessage("OnUnHighlight", instant, SendMessageOptions.DontRequireReceiver);
	}

	internal static void DisableAll()
	{
		allDisabled = true;
		onlyEnabled = null;
	}

	public static void RecoverFromDisableAll()
	{
		allDisabled = false;
		onlyEnabled = null;
	}

	private void OnMouseDown()
	{
		UI.usesControllers = false;
		Select();
	}

	private void OnMouseEnter()
	{
		Highlight();
	}

	/// <summary>
	/// The finger on the button keeps it highlighted, even when a controller moved the highlight.
	/// </summary>
	private void OnMouseOver()
	{
		if (!highlighted)
		{
			Highlight();
		}
	}

	private void OnMouseExit()
	{
		UnHighlight();
	}
}
