/*
 * A button standing for a set of child buttons: highlighting it hands those children to its
 * UIControl as the active set and highlights defaultHighlighted instead of itself. Children with
 * no group, or a group named after this object, join this button's group.
 */
using System;
using UnityEngine;

public class UIControlSubcategory : UIButton
{
	public UIButton defaultHighlighted;

	private UIButton[] myButtons;

	protected override void Awake2()
	{
		// myButtons doubles as an init flag, because SetMyControl can run this before Awake does.
		if (myButtons == null)
		{
			base.Awake2();
			myButtons = Array.FindAll(GetComponentsInChildren<UIButton>(), (UIButton x) => x != this);
			for (int i = myButtons.Length; i-- > 0;)
			{
				UIButton button = myButtons[i];
				if (button.group == base.name || string.IsNullOrEmpty(button.group))
				{
					button.RegisterToGroup(group);
				}
			}
		}
	}

	public override void SetMyControl(UIControl myControl)
	{
		if (myButtons == null)
		{
			Awake2();
		}
		base.SetMyControl(myControl);
		for (int i = myButtons.Length; i-- > 0;)
		{
			myButtons[i].SetMyControl(myControl);
		}
	}

	internal override void Highlight(bool instant = false)
	{
		myControl.SetNewSetOfButtons(myButtons);
		defaultHighlighted.Highlight();
	}

	internal override void UnHighlight(bool instant = false)
	{
	}
}
