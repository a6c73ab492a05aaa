/*
 * A button base for dragging. Selecting registers a mouse-up handler and a per-update
 * SelectedUpdate hook under "selectedScrollUpdate". Releasing the mouse unselects and removes
 * both.
 */
#pragma warning disable
using System;
using UnityEngine;

public class UIClickNDrag : UIButton
{
	protected virtual void OnSelect(bool instant)
	{
		Inputs.RegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, new Action(UnSelectOnMouseUp), 15, 10);
		PuppetMaster.SetUpdate(new Action(SelectedUpdate), "selectedScrollUpdate");
	}

	protected virtual void SelectedUpdate()
	{
	}

	protected virtual void UnSelectOnMouseUp()
	{
		UnSelect();
		Inputs.UnRegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, new Action(UnSelectOnMouseUp));
		PuppetMaster.SetUpdate(null, "selectedScrollUpdate");
	}

	public override void UnSelect(bool instant = false)
	{
		// Only broadcasts OnUnSelect; receivers are optional, so nothing fails without one.
		SendMessage("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
	}
}
