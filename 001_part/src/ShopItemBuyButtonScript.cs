/*
 * Shop part on the buy button that mirrors availability and enables a shader when the item cannot
 * be bought; SelectReal buys, adds and spawns a key, and holds the shader state for a while.
 */
using System;
using UnityEngine;


public class ShopItemBuyButtonScript : ShopItemPart
{
	private UIButton button;
	public Renderer shader;
	private bool freezeOnBuy;

	private void Awake()
	{
		button = GetComponent<ShopItemBuyButton>();
	}

	public override void Initialize(ShopItem shopItem)
	{
		// Clears the selected flag on the previously bound item before marking the new one.
		if (item != null)
		{
			item.selected = false;
		}
		shopItem.selected = true;
		base.Initialize(shopItem);
	}

	public override void UpdateMe()
	{
		button.available = item.isAvailable;
		if (!freezeOnBuy)
		{
			shader.enabled = !item.canBeBought;
		}
		base.UpdateMe();
	}

	public bool Select()
	{
		if (FPI.inst.firstOpponentTuto && (item == null || item.stat != "opponent2"))
		{
			return false;
		}
		return item.canBeBought;
	}

	internal void SelectReal()
	{
		// freezeOnBuy stops UpdateMe from changing the shader until UnfreezeOnBuy runs after the
		// delay; a failed purchase lifts it at once.
		freezeOnBuy = true;
		if (item.TryToBuy())
		{
			SaveObject.Get<Progress>().numKeys++;
			FPI.inst.SpawnKey(transform.position);
			PuppetMaster.WaitToDo(UnfreezeOnBuy, 10);
		}
		else
		{
			freezeOnBuy = false;
		}
	}

	private void UnfreezeOnBuy()
	{
		freezeOnBuy = false;
		shader.enabled = !item.canBeBought;
	}
}
