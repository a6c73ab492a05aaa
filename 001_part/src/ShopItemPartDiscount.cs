/*
 * Shows the combined discount as a whole percentage, e.g. 0.28 as 28%, or an empty string when
 * there is none.
 */
using UnityEngine;

public class ShopItemPartDiscount : ShopItemPart
{
	private tk2dTextMesh text;

	public override void Initialize(ShopItem shopItem)
	{
		text = GetComponent<tk2dTextMesh>();
		base.Initialize(shopItem);
	}

	public override void UpdateMe()
	{
		base.UpdateMe();
		if (item.discount == 0f)
		{
			text.text = "";
		}
		else
		{
			text.text = Mathf.RoundToInt(item.discount * 100f) + "%";
		}
	}
}
