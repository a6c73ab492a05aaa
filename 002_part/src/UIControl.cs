using System;
using UnityEngine;

/// <summary>
/// Controller navigation over a set of buttons: the left stick or d-pad of the players switched on
/// in controlSwitch moves the highlight to the nearest button that way, and their A button selects
/// the highlighted one.
/// </summary>
public class UIControl : MonoBehaviour
{
	/// <summary>
	/// Off while an animation must not be cut short by input.
	/// </summary>
	public static bool canControl = true;

	/// <summary>
	/// Player 1 at index 0, up to player 4.
	/// </summary>
	public bool[] controlSwitch = new bool[1] { true };

	private UIButton[] buttons = new UIButton[0];

	private UIButton highlighted;

	public bool isAllActive
	{
		get
		{
			return canControl && isActiveAndEnabled;
		}
	}

	private void Awake()
	{
		UIButton[] all = GetComponentsInChildren<UIButton>(true);
		for (int i = all.Length; i-- > 0; )
		{
			all[i].SetMyControl(this);
		}
		// Buttons inside a subcategory are reached through it.
		SetNewSetOfButtons(Array.FindAll(all, (UIButton x) => x.transform.parent == null || x.transform.parent.GetComponentInParent<UIControlSubcategory>() == null));
	}

	private void OnEnable()
	{
		for (int j = controlSwitch.Length; j-- > 0; )
		{
			if (controlSwitch[j])
			{
				Inputs.RegisterControl(InputPhase.AxisRepeat, AxisedControl.LeftStick, j + 1, Move);
				Inputs.RegisterControl(InputPhase.ButtonDown, ControllerButton.A, j + 1, Submit);
			}
		}
	}

	private void OnDisable()
	{
		for (int j = controlSwitch.Length; j-- > 0; )
		{
			Inputs.UnRegisterControl(InputPhase.AxisRepeat, AxisedControl.LeftStick, j + 1, Move);
			Inputs.UnRegisterControl(InputPhase.ButtonDown, ControllerButton.A, j + 1, Submit);
		}
	}

	public void SetNewSetOfButtons(UIButton[] set)
	{
		buttons = set;
	}

	internal void HighlightChanged(UIButton button)
	{
		if (highlighted != null && highlighted != button)
		{
			highlighted.UnHighlight();
		}
		highlighted = button;
	}

	/// <summary>
	/// The first push highlights the first button; then the nearest button within 60 degrees of
	/// the push takes the highlight.
	/// </summary>
	private void Move(Vector2 direction)
	{
		if (!isAllActive)
		{
			return;
		}
		UI.usesControllers = true;
		UIButton next = null;
		float best = float.MaxValue;
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButton button = buttons[i];
			if (button == highlighted || !button.available || !button.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (highlighted == null)
			{
				next = button;
				break;
			}
			Vector2 way = button.transform.position - highlighted.transform.position;
			if (Vector2.Dot(way.normalized, direction) >= 0.5f && way.sqrMagnitude < best)
			{
				best = way.sqrMagnitude;
				next = button;
			}
		}
		if (next != null)
		{
			next.Highlight();
		}
	}

	private void Submit()
	{
		if (isAllActive && highlighted != null)
		{
			UI.usesControllers = true;
			highlighted.Select();
		}
	}
}
