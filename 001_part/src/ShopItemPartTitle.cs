/*
 * Shows the item's current title, or the placeholder while locked, as a localization term, and
 * writes raw text when SetTerm fails or no Localize exists.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class ShopItemPartTitle : ShopItemPart
{
	private TextMeshPro text;

	private Localize loco;

	public override void Initialize(ShopItem shopItem)
	{
		text = GetComponent<TextMeshPro>();
		loco = GetComponent<Localize>();
		base.Initialize(shopItem);
	}

	public override void UpdateMe()
	{
		if (loco)
		{
			if (!loco.SetTerm(item.curTitle))
			{
				text.text = item.curTitle;
			}
		}
		else
		{
			text.text = item.curTitle;
		}
	}
}
