/*
 * Base for widgets that display one ShopItem; Initialize binds the item and UpdateMe redraws it.
 */
using UnityEngine;

public class ShopItemPart : MonoBehaviour
{
	public ShopItem item;

	public virtual void UpdateMe()
	{
	}

	public virtual void Initialize(ShopItem shopItem)
	{
		item = shopItem;
	}
}
