using UnityEngine;

/// <summary>
/// A card of the money shop standing for a shop item (ShopItem.myProxy2).
/// </summary>
public class ProxyForMoneyShop : MonoBehaviour
{
}
