/*
 * Drives the large detail card for the selected shop item. UpdateMe starts FPI.inst.CardFlip2 only
 * when the item differs from the last one shown. FlipTransition then picks the card colour from
 * the item's parent section name and sets the title through I2 localization, using the raw title
 * as a fallback. It also derives the large icon and its lock state from the item's small sprite.
 */
using TMPro;
using UnityEngine;

public class ShopItemExtensionCard : ShopItemPart
{
    tk2dSprite card, graph;
    TextMeshPro text;
    I2.Loc.Localize loco;
    ShopItem lastItem;
    Renderer locked;

    public Color[] colors;

    void Awake()
    {
        card = GetComponent<tk2dSprite>();
        graph = transform.Find("actual").GetComponent<tk2dSprite>();
        text = GetComponentInChildren<TextMeshPro>();
        loco = GetComponentInChildren<I2.Loc.Localize>();
        locked = graph.transform.Find("lock").GetComponent<Renderer>();
    }

    public override void UpdateMe()
    {
        // Reselecting the same item starts no new flip.
        if (item == lastItem)
            return;
        FPI.inst.CardFlip2(this, true);
        lastItem = item;
    }

    void FlipTransition()
    {
        // A section name outside these four leaves the previous card sprite in place.
        var category = item.transform.parent.name;
        if (category == "mainShop")
        {
            this.card.SetSprite("ui_card_large_full_blue");
        }
        else if (category == "opponentShop")
        {
            this.card.SetSprite("ui_card_large_full_orange");
        }
        else if (category == "enemyShop")
        {
            this.card.SetSprite("ui_card_large_full_pink");
        }
        else if (category == "consumableShop")
        {
            this.card.SetSprite("ui_card_large_full_green");
        }

        UpdateGraphic();
        if (loco)
        {
            // When SetTerm reports failure, the raw title text is shown instead.
            if(!loco.SetTerm(item.curTitle))
            {
                text.text = item.curTitle;
            }
        }
        else
        {
            text.text = item.curTitle;
        }
    }

    private void UpdateGraphic()
    {
        string def = item.spriteDefinition;
        Color col = item.mainSpr.color;
        // An item tint with alpha exactly 1 turns the lock on; the large icon keeps alpha 1 in
        // that case and gets alpha 0 otherwise.
        bool was_locked = col.a == 1f;
        if (was_locked)
        {
            locked.enabled = true;
        }
        else
        {
            locked.enabled = false;
        }
        // Keeps everything from the second-to-last underscore on. For example,
        // "icon_small_sword_3" gives "_sword_3", which becomes "ui_icon_large_sword_3". The name
        // needs at least two underscores.
        var extractionPoint = def.LastIndexOf('_');
        extractionPoint = def.LastIndexOf('_', extractionPoint - 1);
        def = def.Substring(extractionPoint);
        this.graph.SetSprite("ui_icon_large" + def);
        col.a = was_locked ? 1f : 0f;
        graph.color = col;
        graph.GetComponent<Renderer>().material.shader = graph.GetComponent<ChangeShader>().shader;
    }

}
