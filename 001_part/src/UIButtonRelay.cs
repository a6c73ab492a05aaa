/*
 * Forwards mouse down, enter, over and exit events from this object to another UIButton via
 * SendMessage, so a separate collider can drive that button.
 */
#pragma warning disable
using UnityEngine;

public class UIButtonRelay : MonoBehaviour
{
	public UIButton toRelay;

	private void OnMouseDown()
	{
		toRelay.SendMessage("OnMouseDown");
	}

	private void OnMouseEnter()
	{
		toRelay.SendMessage("OnMouseEnter");
	}

	private void OnMouseOver()
	{
		toRelay.SendMessage("OnMouseOver");
	}

	private void OnMouseExit()
	{
		toRelay.SendMessage("OnMouseExit");
	}
}
