/*
 * Shows the item's current description as a localization term, and writes the raw text instead
 * when SetTerm returns false or no Localize component exists.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class ShopItemPartDescription : ShopItemPart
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
			if (!loco.SetTerm(item.curDescription))
			{
				text.text = item.curDescription;
			}
		}
		else
		{
			text.text = item.curDescription;
		}
	}
}
