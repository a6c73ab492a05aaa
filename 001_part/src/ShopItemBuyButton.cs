/*
 * Buy button that passes selection to UIButton only when its script allows it, and then runs the
 * purchase.
 */
using UnityEngine;


public class ShopItemBuyButton : UIButton
{
	public override bool Select(bool instant = false)
	{
		if (GetComponent<ShopItemBuyButtonScript>().Select() && base.Select(instant))
		{
			GetComponent<ShopItemBuyButtonScript>().SelectReal();
		}
		return true;
	}
}
