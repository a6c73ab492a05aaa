/*
 * Shows the bound item in the shared detail panel when selected.
 */
using UnityEngine;

public class ShopItemPartButtonScript : ShopItemPart
{
	public void Select()
	{
		FPI.shopItemExtension.showItem(item);
	}
}
