/// <summary>
/// Shows the item's level number, or MAX once it reaches its normal cap, which is 99 for
/// consumables.
/// </summary>
public class ShopItemPartShowLevel : ShopItemPart
{
	private tk2dTextMesh text;

	public override void Initialize(ShopItem shopItem)
	{
		base.Initialize(shopItem);
		text = GetComponent<tk2dTextMesh>();
	}

	public override void UpdateMe()
	{
		if (!item.isMaxLevel)
		{
			text.text = item.level.ToString();
		}
		else
		{
			text.text = "MAX";
		}
	}
}
