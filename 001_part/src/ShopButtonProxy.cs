/*
 * Shows one slot of the current shop section as a clickable card that mirrors the ShopItem in that
 * section with the same shopSlot. Awake2 caches the child renderers and subscribes to the
 * section-change and rift-reset messages. On a section change the card relinks itself: it clears
 * the old item's myProxy and sets the new one's. It then refreshes at once, or stores
 * UpdateToNewProxy in flipAction and asks FPI.inst.CardFlip to flip it, so FlipTransition can run
 * the stored action. While transitting is true, OnUpdateMyProxy ignores item updates, and every
 * selection advances two static slot-sequence counters shared by all cards.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
/// <summary>
/// A tactile proxy for a shopItem. 
/// </summary>
public class ShopButtonProxy : UIButton
{
    /// <summary>
    /// Compared with ShopItem.shopSlot to pick which item of the current section this card mirrors,
    /// and with the static slot sequences in OnSelect.
    /// </summary>
    public int shopSlot;
    ShopItem toProxy;
    /// <summary>
    /// Pending work that FlipTransition runs once and then clears; it holds either the new item's
    /// visuals or the selection highlight.
    /// </summary>
    System.Action flipAction;

    tk2dSprite buttonSprite, mainSprite, mainSpriteShadow;
    Renderer highlightSprite;
    GameObject canBuySprite;
    /// <summary>
    /// Set from a section change until UpdateToNewProxy runs, so that OnUpdateMyProxy cannot make
    /// partial updates before the flip lands.
    /// </summary>
    bool transitting = false;

    public tk2dSprite gauge;
    public tk2dSlicedSprite gaugeInside;
    GameObject newSprite;
    Renderer shadow;
    Renderer locked;
    
    public bool instantMe = false;

    GameObject discountSprite;

    /// <summary>
    /// Children named graph, shadow, highlight, gauge, gauge/gaugeInside, gauge/gaugeInside+,
    /// buyable, discount and new must exist; only lock and the parent's shadow are optional.
    /// </summary>
    override protected void Awake2()
    {
        base.Awake2();
        Master.caller.Listen("changedShopSection", OnChangedShopSection);
        Master.caller.Listen("changedShopSectionImmediate", OnChangedShopSectionImmediate);
        Master.caller.Listen("ResetOnNewRift2", OnResetOnNewRift);
        this.buttonSprite = GetComponent<tk2dSprite>();
        this.mainSprite = transform.Find("graph").GetComponent<tk2dSprite>();
        this.mainSpriteShadow = transform.Find("shadow").GetComponent<tk2dSprite>();
        if(mainSprite.transform.Find("lock") != null)
        {
            locked = mainSprite.transform.Find("lock").GetComponent<Renderer>();
        }
        this.highlightSprite = transform.Find("highlight").GetComponent<Renderer>();
        this.gauge = transform.Find("gauge").GetComponent<tk2dSprite>();
        this.gaugeInside = transform.Find("gauge/gaugeInside").GetComponent<tk2dSlicedSprite>();
        gaugeInside2 = transform.Find("gauge/gaugeInside+").GetComponent<tk2dSlicedSprite>();
        this.highlightSprite.enabled = false;
        this.canBuySprite = transform.Find("buyable").gameObject;
        this.discountSprite = transform.Find("discount").gameObject;
        // The sibling shadow moves up to the grandparent, so its CardShadow is pointed at this
        // card's transform to keep following it.
        if (transform.parent.Find("shadow"))
        {
            shadow = transform.parent.Find("shadow").GetComponent<Renderer>();
            shadow.transform.parent = transform.parent.parent;
            shadow.GetComponent<CardShadow>().toFollow = this.transform;
            
        }
        newSprite = transform.Find("new").gameObject;
        newSprite.SetActive(false);
        canBuySprite.SetActive(false);
        discountSprite.SetActive(false);
        // Local z depths layer the parts against the card: highlight at -0.1, graphic and gauge at
        // -20, discount at -39, buyable and new badges at -40.
        placeZ(highlightSprite.transform, -0.1f);
        placeZ(mainSprite.transform, -20);
        placeZ(canBuySprite.transform, -40);
        placeZ(discountSprite.transform, -39);
        placeZ(gauge.transform, -20);
        placeZ(newSprite.transform, -40);
    }
    /// <summary>
    /// When the item has overclock, the overclock bar tweens linearly over one second to the 10.5
    /// by 10.5 minimum. updatingGauge keeps updateGauge off the bar during the tween, and the
    /// completion callback then redraws it from current values.
    /// </summary>
    void OnResetOnNewRift()
    {
        if(toProxy != null && toProxy.overclockLevel>0)
        {
            updatingGauge = true;
            DOTween.To(() => gaugeInside2.dimensions, x => gaugeInside2.dimensions = x, new Vector2(10.5f, 10.5f), 1f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                updatingGauge = false;
                updateGauge();
            }
        ); ;
        }
        
    }
    /// <summary>
    /// Same relinking as OnChangedShopSection, but it refreshes right away without a flip. The loop
    /// runs backwards, so if several items share the slot, the first one in GetComponentsInChildren
    /// order wins.
    /// </summary>
    void OnChangedShopSectionImmediate()
    {
        transitting = true;
        ShopItem[] sectionItems = FPI.currentSection.GetComponentsInChildren<ShopItem>();
        int i = sectionItems.Length;
        if (toProxy != null)
        {
            // The previous item is detached first so it no longer points back at this card.
            toProxy.myProxy = null;
        }
        toProxy = null;

        while (i-- > 0)
        {
            if (sectionItems[i].shopSlot == this.shopSlot)
            {
                toProxy = sectionItems[i];
            }
        }
        if (toProxy != null)
        {
            toProxy.myProxy = this;
        }
        // A slot with no matching item leaves the button unavailable.
        this.available = toProxy != null;
        UpdateToNewProxy();
    }

    /// <summary>
    /// Only the local z changes; x and y are kept.
    /// </summary>
    public void placeZ(Transform toPlace, float z)
    {
        Vector3 placer = toPlace.transform.localPosition;
        placer.z = z;
        toPlace.transform.localPosition = placer;
    }


    void OnUpdateProxies()
    {
    }

    void OnChangedShopSection()
    {
        transitting = true;
        ShopItem[] sectionItems = FPI.currentSection.GetComponentsInChildren<ShopItem>();
        int i = sectionItems.Length;
        if (toProxy != null)
        {
            toProxy.myProxy = null;
        }
        toProxy = null;
  
        while (i-- > 0)
        {
            if (sectionItems[i].shopSlot == this.shopSlot)
            {
                toProxy = sectionItems[i];
            }
        }
        if (toProxy != null)
        {
            toProxy.myProxy = this;
        }
        this.available = toProxy != null;
        flipAction = UpdateToNewProxy;
        // The delay grows with x and shrinks with y, which staggers flips across the grid. For
        // example, a card at (100, 300) gives (100 + 700 - 300) * 0.02 = 10, and the int cast
        // drops any fraction.
        int flipDelay = (int)((this.transform.position.x + 700f - this.transform.position.y) * 0.02f);
        // Cards to the right of x = 200 swap contents at once instead of flipping.
        if(this.transform.position.x > 200f)
        {
            UpdateToNewProxy();
        }
        else
        {
            PuppetMaster.WaitToDo(() =>
            {
                FPI.inst.CardFlip(this);
            }, flipDelay);
        }
        
    }

    /// <summary>
    /// An empty slot hides every layer. Otherwise the card copies the sprite names and tint from
    /// the item's own sprites, so it shows whatever the item currently displays.
    /// </summary>
    public void UpdateToNewProxy()
    {
        transitting = false;
        if (toProxy == null)
        {
            buttonSprite.GetComponent<Renderer>().enabled = false;
            mainSprite.GetComponent<Renderer>().enabled = false;
            // This is the card's own "shadow" child, not the reparented shadow field.
            transform.Find("shadow").GetComponent<Renderer>().enabled = false;
            this.canBuySprite.SetActive(false);
            this.discountSprite.SetActive(false);
            this.newSprite.SetActive(false);
            this.highlightSprite.enabled = false;
            this.gauge.gameObject.SetActive(false);
            // locked is set in Awake2 only when a "lock" child exists.
            if (locked)
            {
                locked.enabled = false;
            }
            if (shadow)
            {
                shadow.enabled = false;
            }
        }
        else
        {
            buttonSprite.GetComponent<Renderer>().enabled = true;
            mainSprite.GetComponent<Renderer>().enabled = true;
            transform.Find("shadow").GetComponent<Renderer>().enabled = true;

            buttonSprite.SetSprite(toProxy.buttonSpr.CurrentSprite.name);
            mainSprite.SetSprite(toProxy.mainSpr.CurrentSprite.name);
            mainSprite.color = toProxy.mainSpr.color;


            mainSprite.GetComponent<Renderer>().material.shader = mainSprite.GetComponent<ChangeShader>().shader;

            this.canBuySprite.SetActive(toProxy.canBeBought);
            this.discountSprite.SetActive(toProxy.discount > 0);
            this.newSprite.SetActive(toProxy.isNew);
            this.gauge.gameObject.SetActive(true);

            if (locked)
            {
                // The lock icon shows while the item is not available.
                locked.enabled = !toProxy.isAvailable;
            }

            // Highlight and group selection are switched on for the selected item; any other item
            // shows no highlight.
            if (toProxy.selected)
            {
                this.highlightSprite.enabled = true;
                this.GroupSelectMe(true);
            }
            else
            {
                this.highlightSprite.enabled = false;
            }

            // updateGauge dereferences toProxy, so it is only reached on this non-null branch.
            updateGauge();

            if (shadow)
            {
                shadow.enabled = true;
                // The detached shadow is no longer a child, so it copies this card's rotation by
                // hand.
                shadow.transform.rotation = transform.rotation;
            }
        }
        instantMe = false;        
    }
    bool updatingGauge = false;
    tk2dSlicedSprite gaugeInside2;
    /// <summary>
    /// Level bar width is level / maxLevel * 75, clamped to 10..75; level 2 of 5 gives 30 by 10.
    /// Overclock bar width is overclock / (saved overclockLevel + 1) * 75.5, clamped to 10..75.5;
    /// overclock 1 at saved level 1 gives 37.75 by 10.5.
    /// </summary>
    void updateGauge()
    {
        // Skipped while the rift-reset tween owns the overclock bar; the tween's completion calls
        // back here.
        if (updatingGauge)
        {
            return;
        }
        if ((int)toProxy.level > 0)
        {
            gaugeInside.gameObject.SetActive(true);
            gaugeInside.dimensions = new Vector2(Mathf.Clamp(((float)(int)toProxy.level) / toProxy.maxLevel * 75f, 10f, 75f), 10f);
        }
        else
        {
            gaugeInside.gameObject.SetActive(false);
        }


        int overclock = toProxy.overclockLevel;
        if (overclock > 0)
        {
            gaugeInside2.gameObject.SetActive(true);
            gaugeInside2.dimensions = new Vector2(Mathf.Clamp((float)overclock / ((int)SaveObject.Get<Progress>().overclockLevel + 1) * 75.5f, 10f, 75.5f), 10.5f);
        }
        else
        {
            gaugeInside2.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// The action is cleared after it runs, so a repeated call does nothing.
    /// </summary>
    void FlipTransition()
    {   
        if (flipAction != null)
        {
            flipAction();
            flipAction = null;
        }


    }

    /// <summary>
    /// Does nothing for an empty slot or when the item's own button is unavailable; otherwise it
    /// selects the card and shows the item in FPI.shopItemExtension.
    /// </summary>
    protected override void CleanSelect(bool instant)
    {
        

        if (toProxy)
        {
            if (!toProxy.myButton.available)
                return;
            base.CleanSelect(instant);
            FPI.shopItemExtension.showItem(toProxy);
        }

    }

    /// <summary>
    /// True only right after the last entry of cheatchecksum has matched. The next select, or the
    /// delayed reset, sets it back to false.
    /// </summary>
    public static bool cheatUnlocked
    {
        get
        {
            return cheatStep == cheatchecksum.Count;
        }
    }

    /// <summary>
    /// Slots must be selected in this order: 7 steps for cheatchecksum and 10 for copychecksum. A
    /// matching press advances the counter and schedules a reset after a delay of 60; any other
    /// press resets it to zero at once.
    /// </summary>
    static List<int> cheatchecksum = new List<int>() { 1, 2, 3, 4, 7, 10, 13 };
    static List<int> copychecksum = new List<int>() { 1, 5, 9, 10, 11, 12, 8, 4, 3, 2 };

    void OnSelect(bool instant)
    {

        // Completing the copy sequence puts SaveObject.GetSaveString() on the system clipboard.
        if (copyStep < copychecksum.Count && copychecksum[copyStep] == shopSlot)
        {
            copyStep++;


            if (copyStep == copychecksum.Count)
            {
                UnityEngine.GUIUtility.systemCopyBuffer = SaveObject.GetSaveString();


            }
            PuppetMaster.WaitToDo(ResetCopy, 60, "resetCopy");
        }
        else
        {
            ResetCopy();
        }
        if (cheatStep < cheatchecksum.Count && cheatchecksum[cheatStep] == shopSlot)
        {
            cheatStep++;


            PuppetMaster.WaitToDo(ResetCheat, 60, "resetCheat");
        }
        else
        {
            ResetCheat();
        }

        

        // An instant select lights the highlight now; otherwise the highlight waits in flipAction
        // for the flip.
        if (instant)
        {
            this.highlightSprite.enabled = true;
        }
        else
        {
            flipAction = () =>
            {
                this.highlightSprite.enabled = true;
            };
            FPI.inst.CardFlip(this);
        }
        // Clears the new flag by writing false through newInfo into Progress and on the item
        // itself. It then broadcasts shopUpdated, which ShopNotification listens for.
        if (toProxy.isNew)
        {
            toProxy.newInfo.SetValue(SaveObject.Get<Progress>(), false);
            toProxy.isNew = false;
            Master.caller.Call("shopUpdated");
            this.newSprite.SetActive(false);
        }
    }

    void ResetCheat()
    {
        cheatStep = 0;
    }

    void ResetCopy()
    {
        copyStep = 0;
    }

    /// <summary>
    /// Static, so selecting any card advances the same shared sequences.
    /// </summary>
    static int cheatStep = 0;
    static int copyStep = 0;

    void OnUnSelect(bool instant)
    {
        this.highlightSprite.enabled = false;
    }

    /// <summary>
    /// Refreshes only the buyable and discount badges and the gauge, not the sprites; it is skipped
    /// during a transition.
    /// </summary>
    internal void OnUpdateMyProxy()
    {
        if (!transitting)
        {
            this.canBuySprite.SetActive(toProxy.canBeBought);
            this.discountSprite.SetActive(toProxy.discount > 0);
            updateGauge();
        }
    }
}
