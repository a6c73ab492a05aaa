/*
 * Shows overclock as level minus maxLevel over the cap from CharacterStats.maxOverclock; level 7
 * with maxLevel 5 shows 2 over that cap.
 */
using TMPro;

public class ShopItemPartOverclock : ShopItemPart
{
    TextMeshPro tm;

    void Awake()
    {
        tm = GetComponent<TextMeshPro>();
    }

    public override void UpdateMe()
    {
        base.UpdateMe();
        var overclock = (int)item.level - item.maxLevel;
        tm.text = overclock + "/" + CharacterStats.maxOverclock(SaveObject.Get<Progress>().overclockLevel);
    }

}
