/*
 * Builds the large icon name from the item's sprite name by keeping its last two
 * underscore-separated parts, e.g. a_b_c_d gives ui_icon_large_c_d.
 */
using System;

public class ShopItemPartGraphic : ShopItemPart
{
	private tk2dSprite spr;

	public override void Initialize(ShopItem shopItem)
	{
		base.Initialize(shopItem);
		spr = GetComponent<tk2dSprite>();
	}

	public override void UpdateMe()
	{
		string spriteDefinition = item.spriteDefinition;
		int index = spriteDefinition.LastIndexOf('_');
		index = spriteDefinition.LastIndexOf('_', index - 1);
		spriteDefinition = spriteDefinition.Substring(index);
		spr.SetSprite("ui_icon_large" + spriteDefinition);
	}
}
