using UnityEngine;

/// <summary>
/// A button of the money shop: it buys myBuy from the store, at its flash price while that item is
/// the flash sale. While the player can still buy it, it offers the item for a flash sale
/// ("EchoMoneyBuyAvailable"), unless set to disappear (ShowOnlyIfSuperPinatas).
/// </summary>
public class BuyWithMoneyButton : UIButton
{
	public string myBuy;

	private bool disappear;

	protected override void Awake2()
	{
		base.Awake2();
		Master.caller.ListenEcho<string>("EchoMoneyBuyAvailable", OnEchoMoneyBuyAvailable);
	}

	/// <summary>
	/// The item, when it can go on sale: not owned, and not on sale before in this round of sales.
	/// </summary>
	private string OnEchoMoneyBuyAvailable()
	{
		if (disappear || Kong.UserHasItem(myBuy) || SaveObject.Get<Times>().flashSold.Contains(myBuy))
		{
			return null;
		}
		return myBuy;
	}

	public void SetDisappear(bool disappear)
	{
		this.disappear = disappear;
	}

	protected override void CleanSelect(bool instant)
	{
		base.CleanSelect(instant);
		Kong.BuySomething(myBuy, SaveObject.Get<Progress>().currentSale == myBuy ? "flash" : null, "shop");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Master.caller.CancelListenEcho<string>("EchoMoneyBuyAvailable", OnEchoMoneyBuyAvailable);
	}
}
