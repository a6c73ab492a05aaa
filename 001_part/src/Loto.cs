using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The draw of what reward cards hold (pinatas, mission rewards): cash from the chest's table, a
/// discount on an upgrade of the shop, a consumable, or candy shards. Super draws (super pinatas,
/// the top mission tiers) give the big prizes more often.
/// </summary>
public static class Loto
{
	public static bool isSuper;

	/// <summary>
	/// Set once many cards are out at once: opening one of them opens them all.
	/// </summary>
	public static bool bigBunch;

	/// <summary>
	/// Draws what card holds and shows it on the card.
	/// </summary>
	public static void Draw(PinataCard card)
	{
		float luck = Random.value;
		if (luck < (isSuper ? 0.2f : 0.1f))
		{
			card.ShowGetShard();
			return;
		}
		ShopItem[] discountable = Master.caller.Echo<ShopItem>("getAvailableDiscounts");
		if (luck < 0.45f && discountable.Length > 0)
		{
			ShopItem item = discountable[Random.Range(0, discountable.Length)];
			float prize = isSuper ? Random.Range(0.3f, 0.75f) : Random.Range(0.1f, 0.5f);
			ShopItem.AddDiscount(item.stat, prize);
			Master.caller.Call("shopUpdated");
			card.ShowDiscount(item, prize);
			return;
		}
		// A consumable that the shop holds, one more in the save; the rare one, twiceMoney, less often.
		if (luck < 0.6f)
		{
			string consumable = Random.value < (isSuper ? 0.3f : 0.1f) ? "twiceMoney" : Random.value < 0.5f ? "chiliBomb" : "paparazziPepper";
			ShopItem[] items = Master.caller.Echo<ShopItem>(consumable);
			if (items.Length > 0 && items[0].isAvailable)
			{
				FieldInfo count = typeof(Progress).GetField(consumable);
				count.SetValue(SaveObject.Get<Progress>(), (ObscuredInt)((int)(ObscuredInt)count.GetValue(SaveObject.Get<Progress>()) + 1));
				Master.caller.Call("shopUpdated");
				card.ShowConsumable(consumable);
				return;
			}
		}
		// The chest's table holds two small prizes and a big one, the third.
		float big = isSuper ? 0.5f : 0.15f;
		card.ShowGetMoney(Random.value < big ? 3 : Random.Range(1, 3));
	}
}
