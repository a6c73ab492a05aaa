/*
 * PinataCard is one face-down reward card that turns into a discount, a consumable, cash or
 * shards. Each Show method activates one matching core and ends in Begin's entry animation (the
 * discount and consumable paths go through UpdateMe). While a card is unopened it answers the
 * "pinataCard?" echo. OnSelect withdraws that answer and, once no card answers, shows a continue
 * button. Opening flips the card with paired tweens, and rare cards get a shake, sparkles and a
 * looping glow. Mission-reward cards destroy themselves on "rewardReceived"; other cards open in a
 * staggered order on "OpenAllCards".
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PinataCard : UIButton
{
    public GameObject discountCore, consumableCore, cashCore, candyShardsCore;
    private ShopItem item;
    private GameObject currentCore;
    public tk2dSprite cardBG;
    private TextMeshPro locoCardTitleText;
    private TextMeshPro locoCardDescriptionText;
    public TextMeshPro discountText;
    private tk2dSprite rays;
    private tk2dBaseSprite glow;
    private bool isDiscount;
    private bool isRare;
    /// <summary>
    /// Once-only guard for OnSelect and OnOpenAllCards. The Show methods and Begin clear it before
    /// each showing, and OnSelectOnAllCards clears it just before calling OnSelect.
    /// </summary>
    private bool alreadyOPenedOnAllCards;
    public bool isMissionReward;
    private bool isShard;
    private Tweener twe1, twe2;
    /// <summary>
    /// Set by BeginOverride. It makes OnSelect skip the position shake and glow reset, and makes
    /// CardFlip grow the card back to scale 1.
    /// </summary>
    private bool overriden;
    private GameObject lucky;
    private Transform haloLeft, haloRight;
    private Vector3 leftPos, rightPos;
    public Transform backlight;
    internal float prize;

    protected override void Awake2()
    {
        base.Awake2();

        haloLeft = transform.Find("haloLeft");
        haloRight = transform.Find("haloRight");
        // Halos are optional; every use checks haloLeft first, and the stored local positions feed
        // LateUpdate.
        if (haloLeft != null)
        {
            leftPos = haloLeft.localPosition;
            rightPos = haloRight.localPosition;
        }

        lucky = transform.Find("core/lucky").gameObject;
        rays = transform.Find("core/back/rays").GetComponent<tk2dSprite>();
        glow = transform.Find("core/back/glow").GetComponent<tk2dBaseSprite>();

        // isMissionReward must already be set when Awake2 runs, because it picks the only event
        // this card listens to.
        if (isMissionReward)
            Master.caller.Listen("rewardReceived", OnRewardReceived);
        else
            Master.caller.Listen("OpenAllCards", OnOpenAllCards);
    }

    void LateUpdate()
    {
        if (haloLeft != null && backlight != null)
        {
            // Each halo's x follows the card's own offset, its y is pinned to the backlight, and
            // it sits 60 units lower in z than the card.
            haloLeft.position = new Vector3(transform.TransformPoint(leftPos).x, backlight.position.y, transform.position.z - 60);
            haloRight.position = new Vector3(transform.TransformPoint(rightPos).x, backlight.position.y, transform.position.z - 60);
        }
    }

    private void OnDisable()
    {
        Master.caller.CancelListen("rewardReceived", OnRewardReceived);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Master.caller.CancelListen("OpenAllCards", OnOpenAllCards);
        Master.caller.CancelListenEcho("pinataCard?", OnCheckPinataCard);
    }

    void OnRewardReceived()
    {
        Destroy(gameObject);
    }

    void OnOpenAllCards()
    {
        if (alreadyOPenedOnAllCards) return;
        alreadyOPenedOnAllCards = true;
        // Random.Range with ints excludes the top value, so each card waits 5 to 19 ticks and the
        // cards flip one after another.
        PuppetMaster.WaitToDo(OnSelectOnAllCards, Random.Range(5, 20));
    }

    void OnSelectOnAllCards()
    {
        // Clears the guard set above; otherwise OnSelect, which checks the same flag, would return
        // at once.
        alreadyOPenedOnAllCards = false;
        OnSelect();
    }

    internal void ShowDiscount(ShopItem item, float prize)
    {
        transform.localScale = new Vector3(1, 1, 1);
        cashCore.SetActive(false);
        isDiscount = true;
        consumableCore.SetActive(false);
        candyShardsCore.SetActive(false);
        currentCore = discountCore;
        currentCore.SetActive(true);
        var rebatePrice = currentCore.transform.Find("Rebates/rebateParent/rebatePrice").GetComponent<TextMeshPro>();
        // Shows the saving as fullPrice minus neededMoney.
        rebatePrice.text = UI.spacify(item.fullPrice - item.neededMoney);
        rebatePrice.GetComponentInParent<AlignMe>().UpdateMe();
        this.item = item;
        UpdateMe();
        // A prize of 0.357 gives "-35%", because the cast truncates. The label's parent stays
        // hidden until OnCardFlipTransition.
        discountText.text = "-" + (int)(prize * 100) + "%";
        isDiscount = false;
        discountText.transform.parent.gameObject.SetActive(false);
        // A discount counts as rare only above 50%.
        isRare = (prize > 0.5f);
    }

    void UpdateMe()
    {
        alreadyOPenedOnAllCards = false;
        // Being registered marks this card as still unopened for CheckIfSomePinataCardLeft.
        Master.caller.ListenEcho("pinataCard?", OnCheckPinataCard);
        transform.Find("core/back").transform.localPosition = new Vector3(0, 0, 1);

        string page = item.transform.parent.name;
        locoCardTitleText = currentCore.transform.Find("title").GetComponent<TextMeshPro>();

        if (currentCore.transform.Find("description"))
		{
            locoCardDescriptionText = currentCore.transform.Find("description").GetComponent<TextMeshPro>();
        }
		TextMeshPro locoCardRepeatTimeRemainingText = currentCore.transform.Find("title").GetComponent<TextMeshPro>();
		tk2dSprite previousCardBg = cardBG;
        // For discounts, cardBG turns red and then briefly points at the discount core's frontBG,
        // so the page colour below lands there; the original cardBG is restored afterwards.
        if (isDiscount)
        {
            cardBG.SetSprite("ui_card_large_full_red");
            cardBG = currentCore.transform.Find("frontBG").GetComponent<tk2dSprite>();
        }
        // The shop page is taken from the item's parent object name; other page names leave the
        // background as it is.
        if (page == "mainShop")
            cardBG.SetSprite("ui_card_large_full_blue");
        else if (page == "opponentShop")
            cardBG.SetSprite("ui_card_large_full_orange");
        else if (page == "enemyShop")
            cardBG.SetSprite("ui_card_large_full_pink");
        else if (page == "consumableShop")
            cardBG.SetSprite("ui_card_large_full_green");
        else if (page == "sc_BuyWithMoneySection3")
            cardBG.SetSprite("ui_card_large_half_green");
        if (isDiscount)
            cardBG = previousCardBg;
        locoCardTitleText.text = I2.Loc.LocalizationManager.GetTermTranslation(item.curTitle);

        UpdateGraphic();
        Begin();
    }

    bool OnCheckPinataCard()
    {
        return true;
    }

    void UpdateGraphic()
    {
        // Keeps the text from the second-to-last underscore onward. For example, "a_b_c_d" gives
        // "_c_d", so the icon becomes "ui_icon_large_c_d". The name needs at least two
        // underscores, or Substring gets -1.
        var spr = item.spriteDefinition;
        var lastUnderscore = spr.LastIndexOf('_');
        lastUnderscore = spr.LastIndexOf('_', lastUnderscore - 1);
        spr = spr.Substring(lastUnderscore);
        if (currentCore == consumableCore)
            currentCore.transform.Find("item").GetComponent<tk2dSprite>().SetSprite("ui_icon_medium" + spr);
        else
            currentCore.transform.Find("item").GetComponent<tk2dSprite>().SetSprite("ui_icon_large" + spr);
    }

    internal void ShowConsumable(string sprName)
    {
        transform.localScale = new Vector3(1, 1, 1);
        discountCore.SetActive(false);
        cashCore.SetActive(false);
        candyShardsCore.SetActive(false);
        currentCore = consumableCore;
        currentCore.SetActive(true);
        try
        {
            // Uses the first ShopItem that answers the echo. If the lookup throws, only an error
            // is logged and item keeps its earlier value.
            item = Master.caller.Echo<ShopItem>(sprName)[0];
        }
        catch
        {
            Debug.LogError(sprName + " NOT FOUND MOTHAFOCKA!");
        }
        // Only the "twiceMoney" consumable is rare.
        isRare = (sprName == "twiceMoney");
        UpdateMe();
        // Must come after UpdateMe, which looks up locoCardDescriptionText.
        locoCardDescriptionText.text = I2.Loc.LocalizationManager.GetTermTranslation(item.curDescription);
    }

    void OnSelect()
    {
        if (alreadyOPenedOnAllCards)
            return;
        alreadyOPenedOnAllCards = true;

        // With nP 2 and nSP 1 the sum reaches 3. Once this triggers, bigBunch stays true, so every
        // later card opening also broadcasts OpenAllCards; the guard flag keeps each card from
        // reopening.
        if ((int)SaveObject.Get<KongStats>().nP + (int)SaveObject.Get<KongStats>().nSP >= 3 || Loto.bigBunch)
        {
            Loto.bigBunch = true;
            Master.caller.Call("OpenAllCards");
        }

        lucky.SetActive(isRare);

        if (isRare)
        {
            AudioController.Play("PercussionStinger_1");
            // The rotation shake is jumped to its end and played backwards, so OnRewind calls
            // CardFlip when it reaches the start, 0.9 s later.
            var shake = transform.DOShakeRotation(.9f, new Vector3(0, 0, 5), 20).OnRewind(CardFlip);
            shake.Goto(.9f).PlayBackwards();
            // When overriden, shake still holds the rotation tween, so the Goto and PlayBackwards
            // below act on it again.
            if (!overriden)
                shake = transform.DOShakePosition(1, new Vector3(30, 30), 20);
            shake.Goto(1).PlayBackwards();
            glow.GetComponent<Renderer>().enabled = true;
            if (!overriden)
                glow.color = new Color(1, 1, 1, 0);
            // The glow fades to opaque over 0.9 s, the same length as the shake.
            DOTweenExtensions.DOSpriteColor(glow, new Color(1, 1, 1, 1), 0.9f).SetEase(Ease.InQuad);
        }
        else
            CardFlip();
        GetComponent<Collider2D>().enabled = false;
        available = false;
        // The echo listener is removed before the check below, so this card no longer counts as
        // left.
        Master.caller.CancelListenEcho("pinataCard?", OnCheckPinataCard);
        ShowNextIfNothingLeft();
    }

    void ShowNextIfNothingLeft()
    {
        // When this was the last unopened card, the continue button appears after 30 ticks.
        if (CheckIfSomePinataCardLeft() == false)
            PuppetMaster.WaitToDo(ShowFinshPinataButton, 30);
    }

    private void ShowFinshPinataButton()
    {
        // Regular pinata cards show "pinataContinue"; mission rewards show "missionContinue".
        if(isMissionReward == false)
        {
            UI.GetButton("pinataContinue").gameObject.SetActive(true);
            return;
        }
        UI.Get("missionContinue").gameObject.SetActive(true);
    }

    bool CheckIfSomePinataCardLeft()
    {
        return Master.caller.Echo("pinataCard?");
    }

    public void CardFlip()
    {
        AudioController.Play("BB3_SFX_Card_Flips");
        available = false;
        // Two 90° turns about local y: the first ends edge-on and swaps the face in
        // OnCardFlipTransition, and the second starts time1 + 0.05 s later to finish the turn from
        // Begin's 180° back. Each turn takes a random 0.10 to 0.15 s.
        var time1 = Random.Range(.1f, .15f);
        var time2 = Random.Range(.1f, .15f);
        // Undoes Begin's shrink to 0.1; candyShardsCore is not scaled in either place.
        discountCore.transform.DOScale(1, 0.05f);
        consumableCore.transform.DOScale(1, 0.05f);
        cashCore.transform.DOScale(1, 0.05f);
        transform.DORotate(new Vector3(0, 90, 0), time1, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).OnComplete(OnCardFlipTransition).SetDelay(0.05f);
        transform.DORotate(new Vector3(0, 90, 0), time2, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).SetDelay(time1 + 0.05f).OnComplete(TurnFinish);
        // The core hops up 30 units during the first turn and drops back during the second.
        transform.Find("core").DOLocalMoveY(30, time1).SetEase(Ease.OutQuad);
        transform.Find("core").DOLocalMoveY(0, time2).SetEase(Ease.InQuad).SetDelay(time1);
        if (isRare)
        {
            AudioController.Play("BB3_SFX_Card_Flip_Celebration_03");
            Puppet.instantiate("ui/cardSparkles", transform.position - new Vector3(0, 0, 70));
        }
        if (overriden)
            transform.DOScale(1, 0.25f).SetEase(Ease.OutBack);
    }

    void TurnFinish()
    {
        if (haloLeft != null)
        {
            haloLeft.transform.parent = this.transform;
            haloRight.transform.parent = this.transform;
        }
    }

    private void OnCardFlipTransition()
    {
        discountText.transform.parent.gameObject.SetActive(true);
        // Moves the back from the z of 1 set in UpdateMe to z 10 once the card is edge-on.
        transform.Find("core/back").transform.localPosition = new Vector3(0, 0, 10);
        var coreAngles = transform.Find("core").rotation.eulerAngles;
        transform.Find("core").rotation = Quaternion.Euler(coreAngles);
        discountText.transform.parent.gameObject.SetActive(true);
        ShowCardFlipGlow();

        // Shard cards refresh the dust display only when the mission debrief page is shown.
        // isShard is then cleared so this happens once.
        if (isShard && UI.GetPage("sc_missionsInDebrief").isShown)
        {
            FPI.inst.updateDustVisualInMissions();
            FPI.inst.UpdateAllDustsectionInMission();
        }

        isShard = false;
    }

    private void ShowCardFlipGlow()
    {
        var raysR = rays.GetComponent<Renderer>();
        var glowR = glow.GetComponent<Renderer>();
        raysR.enabled = true;
        glowR.enabled = true;
        rays.transform.rotation = new Quaternion();
        // Over 1.1 s the rays turn 120°, growing from 0 to full size in 0.55 s and shrinking back
        // in the next 0.55 s.
        rays.transform.DORotate(new Vector3(0, 0, 120), 1.1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.1f);
        rays.transform.localScale = new Vector3(0, 0, 1);
        rays.transform.DOScale(1, 0.55f).SetEase(Ease.OutQuart);
        rays.transform.DOScale(0, 0.55f).SetDelay(0.55f).SetEase(Ease.InQuart);

        glow.color = new Color(1, 1, 1, 0);
        DOTweenExtensions.DOSpriteColor(glow, new Color(1, 1, 1, 1), 0.2f).SetEase(Ease.OutQuad);
        // After the 0.2 s fade-in, from 0.75 s the glow eases to alpha 0.33 for rare cards or 0
        // otherwise. Rare cards then loop the glow, and other cards switch both renderers off.
        DOTweenExtensions.DOSpriteColor(glow, new Color(1, 1, 1, isRare ? 0.33f : 0), 0.75f).SetDelay(0.75f).SetEase(Ease.InQuad).OnComplete(() => {
            // Unity's == reports a destroyed object as null, so this stops the callback if Finish
            // or OnRewardReceived destroyed the card mid-tween.
            if (this == null) return;
            if(isRare)
                BeginGlowBoucle();
            else
            {
                glowR.enabled = false;
                raysR.enabled = false;
            }
        });
    }

    void BeginGlowBoucle()
    {
        glow.GetComponent<Renderer>().enabled = true;
        GlowBoucle1();
        rays.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Together with GlowBoucle1, this pulses alpha between 0.75 (0.75 s) and 0.25 (1 s) until the
    /// card leaves the active hierarchy.
    /// </summary>
    private void GlowBoucle2()
    {
        if (!gameObject.activeInHierarchy)
            return;
        DOTweenExtensions.DOSpriteColor(glow, new Color(1, 1, 1, 0.25f), 1).SetEase(Ease.InQuad).OnComplete(GlowBoucle1);
    }

    void GlowBoucle1()
    {
        if (!gameObject.activeInHierarchy)
            return;
        DOTweenExtensions.DOSpriteColor(glow, new Color(1, 1, 1, 0.75f), 0.75f).SetEase(Ease.OutQuad)
            .OnComplete(GlowBoucle2);
    }

    internal void Begin()
    {
        // Starts face down at y 180, so the two 90° turns in CardFlip bring the front round.
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        GetComponent<Collider2D>().enabled = false;
        alreadyOPenedOnAllCards = false;
        available = false;
        // Grows from 0.25 to whatever scale the caller set, with a strong overshoot. twe1 is kept
        // so BeginOverride can stop it.
        var fullScale = transform.localScale;
        transform.localScale = new Vector3(.25f, .25f, 1);
        twe1 = transform.DOScale(fullScale, .65f).SetEase(Ease.OutBack, 5);

        if (haloLeft != null)
        {
            var left = haloLeft.GetComponent<tk2dSprite>();
            var right = haloRight.GetComponent<tk2dSprite>();
            left.color = new Color(1, 1, 1, 0);
            right.color = new Color(1, 1, 1, 0);
            // The halos fade in from transparent after 0.4 s.
            DOTweenExtensions.DOSpriteColor(left, new Color(1, 1, 1, 1), 0.25f).SetEase(Ease.InQuad).SetDelay(0.4f);
            DOTweenExtensions.DOSpriteColor(right, new Color(1, 1, 1, 1), 0.25f).SetEase(Ease.InQuad).SetDelay(0.4f);
        }
        rays.GetComponent<Renderer>().enabled = false;
        glow.GetComponent<Renderer>().enabled = false;

        // The card can be clicked only after 25 ticks.
        PuppetMaster.WaitToDo(() => { available = true; GetComponent<Collider2D>().enabled = true; }, 25);

        // The cores collapse to 0.1 almost at once while the card still shows its back.
        discountCore.transform.DOScale(.1f, .01f);
        consumableCore.transform.DOScale(.1f, .01f);
        cashCore.transform.DOScale(.1f, .01f);
        // Adds a full 360° spin around world z after a random 0.1 to 0.2 s delay.
        transform.DORotate(new Vector3(0, 0, 360 * 1), .5f, RotateMode.WorldAxisAdd).SetEase(Ease.OutQuart).SetDelay(Random.Range(.1f, .2f));
    }

    public void BeginOverride()
    {
        GetComponent<Collider2D>().enabled = false;
        transform.localScale = new Vector3(.5f, .5f, 1);
        twe1.Kill();
        twe2.Kill();
        transform.DOScale(.75f, .3f);
        available = false;
        // Begin's 25-tick callback would re-enable clicking. Disabling again at 25 and 26 keeps an
        // overridden card from being clicked.
        PuppetMaster.WaitToDo(() => { available = false; GetComponent<Collider2D>().enabled = false; }, 25);
        PuppetMaster.WaitToDo(() => { available = false; GetComponent<Collider2D>().enabled = false; }, 26);
        // An overridden card opens itself after 3 ticks, then leaves after 100 ticks if rare (so
        // its glow can play) or 55 otherwise.
        PuppetMaster.WaitToDo(OnSelect, 3);
        PuppetMaster.WaitToDo(Finish, isRare ? 100 : 55);
        overriden = true;
    }

    private void Finish()
    {
        // Shrinks to nothing, then destroys the card, with sparkles spawned in front of it.
        transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() => Destroy(gameObject));
        Puppet.instantiate("ui/cardSparkles", transform.position - new Vector3(0, 0, 70));
    }

    internal void ShowGetMoney(int tier)
    {
        alreadyOPenedOnAllCards = false;
        // tier is 1-based on entry; after the decrement 2 (3 on entry) is the rare one and the
        // clamp keeps it inside the level's tables.
        tier--;
        transform.localScale = new Vector3(1, 1, 1);
        isRare = tier == 2;
        consumableCore.SetActive(false);
        discountCore.SetActive(false);
        candyShardsCore.SetActive(false);
        currentCore = cashCore;
        currentCore.SetActive(true);
        discountText.transform.parent.gameObject.SetActive(false);

        // Both tables are indexed by the saved chestLevel. tier is clamped per table, so tier 2
        // with a two-entry table uses index 1. The cash is multiplied by moneyMultWithNewGame as a
        // long.
        var moneys = ShopStats.chestCash[(int)SaveObject.Get<Progress>().chestLevel];
        var graphs = ShopStats.chestGraph[(int)SaveObject.Get<Progress>().chestLevel];
        var cash = moneys[Mathf.Clamp(tier, 0, moneys.Length - 1)] * (long)FPI.moneyMultWithNewGame;
        var graph = graphs[Mathf.Clamp(tier, 0, graphs.Length - 1)];

        var progress = SaveObject.Get<Progress>();
        // Gold, earn and earn2 are credited as soon as the card is set up, before the player opens
        // it.
        progress.golds =(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong) ( (long)progress.golds + cash);
        SaveObject.Get<KongStats>().earn += cash;
        SaveObject.Get<KongStats>().earn2 += cash;

        currentCore.transform.Find("discountSpr/discountText").GetComponent<TextMeshPro>().text = UI.spacify(cash);
        currentCore.transform.Find("discountSpr/discountText").GetComponentInParent<AlignMe>().UpdateMe();
        cardBG.SetSprite("ui_card_large_full_turquoise");
		currentCore.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(graph);
        Begin();
        // This path skips UpdateMe, so it registers the unopened echo itself.
        Master.caller.ListenEcho("pinataCard?", OnCheckPinataCard);
    }

    internal void ShowGetShard()
    {
        // Shard cards are always rare, and the 25 shards are added when the card is set up.
        const int SHARD_AMOUNT_FROM_PINATA = 25;
        isShard = true;
        alreadyOPenedOnAllCards = false;
        transform.localScale = new Vector3(1, 1, 1);
        isRare = true;
        cashCore.SetActive(false);
        consumableCore.SetActive(false);
        discountCore.SetActive(false);
        currentCore = candyShardsCore;
        currentCore.SetActive(true);
        FPI.inst.addDustThisGame(SHARD_AMOUNT_FROM_PINATA);

        currentCore.transform.Find("discountSpr/discountText").GetComponent<TextMeshPro>().text = UI.spacify(SHARD_AMOUNT_FROM_PINATA);
        currentCore.transform.Find("discountSpr/discountText").GetComponentInParent<AlignMe>().UpdateMe();
        Begin();
        Master.caller.ListenEcho("pinataCard?", OnCheckPinataCard);
        discountText.transform.parent.gameObject.SetActive(false);
        discountText.transform.parent.gameObject.SetActive(false);
        cardBG.SetSprite("ui_card_large_full_purple"); 
    }
}
