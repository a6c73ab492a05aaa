/*
 * Price label that shows locked, max level or the spaced price. A discounted copy, with fullPrice
 * off, moves its grandparent to y -10000 when there is no discount and restores it otherwise.
 */
using TMPro;
using UnityEngine;

public class ShopItemPartPrice : ShopItemPart
{
	private TextMeshPro text;

	public bool fullPrice;

	private Vector3 initPos;

	private void Awake()
	{
		// Starting grandparent position, restored whenever a discount makes the two prices differ.
		initPos = transform.parent.parent.localPosition;
		text = GetComponent<TextMeshPro>();
	}

	public override void Initialize(ShopItem shopItem)
	{
		base.Initialize(shopItem);
	}

	public override void UpdateMe()
	{
		if (!item.isAvailable)
		{
			text.text = "locked";
		}
		else if (item.isMaxMaxLevel)
		{
			text.text = "max level";
		}
		else
		{
			text.text = UI.spacify(fullPrice ? item.fullPrice : item.neededMoney);
		}
		if (!fullPrice)
		{
			if (item.fullPrice == item.neededMoney)
			{
				transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x, -10000f, transform.parent.parent.localPosition.z);
			}
			else
			{
				transform.parent.parent.localPosition = initPos;
			}
		}
	}
}
