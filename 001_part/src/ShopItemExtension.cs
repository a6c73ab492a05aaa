/*
 * Detail panel for the chosen ShopItem: showItem binds every ShopItemPart child to it and
 * refreshes them, and each shopUpdated refreshes the bound children. CheckIfOverclock shows either
 * the Levels or the LevelsOverclock object.
 */
using UnityEngine;


public class ShopItemExtension : MonoBehaviour
{
	private ShopItemPart[] childs;

	private ShopItem item;

	private void Awake()
	{
		childs = GetComponentsInChildren<ShopItemPart>();
		Master.caller.Listen("shopUpdated", OnShopUpdated);
	}

	private void OnShopUpdated()
	{
		int index = childs.Length;
		while (index-- > 0)
		{
			// Children not yet bound by showItem are skipped.
			if (childs[index].item != null)
			{
				childs[index].UpdateMe();
			}
		}
		CheckIfOverclock();
	}

	public void showItem(ShopItem item)
	{
		this.item = item;
		int index = childs.Length;
		while (index-- > 0)
		{
			childs[index].Initialize(item);
			childs[index].UpdateMe();
		}
		if (FPI.inst.firstOpponentTuto && item.stat == "opponent2")
		{
			UI.PointTo("buyButton", FPI.pointer);
		}
		CheckIfOverclock();
	}

	private void CheckIfOverclock()
	{
		// There is nothing to switch until an item has been shown.
		if (!(item == null))
		{
			bool active = item.canOverclock;
			transform.Find("LevelsOverclock").gameObject.SetActive(active);
			transform.Find("Levels").gameObject.SetActive(!active);
		}
	}
}
