/*
 * List button that, once UIButton accepts the selection, opens its item in the detail panel; a
 * highlight selects when instant or when controllers are in use.
 */
using UnityEngine;

public class ShopItemPartButton : UIButton
{
	internal ShopItem item;

	public override bool Select(bool instant = false)
	{
		SF = null;
		if (base.Select(instant))
		{
			GetComponent<ShopItemPartButtonScript>().Select();
		}
		return true;
	}

	internal void OnHighlight(bool instant = false)
	{
		if (instant || UI.usesControllers)
		{
			Select(instant);
		}
	}
}
