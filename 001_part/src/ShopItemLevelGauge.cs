/// <summary>
/// Copies the item's maxLevel and integer level onto the sibling LevelGauge each time the part
/// updates.
/// </summary>
public class ShopItemLevelGauge : ShopItemPart {


    LevelGauge gauge;

    void Awake()
    {
        gauge = GetComponent<LevelGauge>();
    }

    public override void UpdateMe()
    {
        base.UpdateMe();
        gauge.SetMaxValue(this.item.maxLevel);
        gauge.SetCurrentValue((int)this.item.level);
    }
}
