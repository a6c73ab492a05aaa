/*
 * Drives one card in a purchase-and-toggle list, keeping it in step with the saved Progress
 * record. Awake caches the card's child objects. Setup binds a source record, fills the card's
 * text and picture, and answers "AglitchIsAvailable" queries. OnEnable then shows one of three
 * states: blocked by lockedVerif, not yet bought, or bought. OnSelect either buys the entry,
 * spending recipePieces and adding the id to unlockedMods and activeMods, or toggles it in
 * activeMods, saving after each change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

public class ModEntry : MonoBehaviour
{
    private void Awake()
    {
        // Children are found by name, so renaming them in the hierarchy breaks Awake and
        // everything after it.
        this.unlockedGo = this.transform.Find("unlocked").gameObject;
        this.lockedGo = this.transform.Find("locked").gameObject;
        this.buyGo = this.transform.Find("buyButton").gameObject;
        this.toggleGo = this.transform.Find("toggle").gameObject;
        this.buttonToggle = this.toggleGo.transform.Find("button");
        this.buttonToggleText = this.toggleGo.transform.Find("onoff").GetComponent<Localize>();
    }

    public void Setup(Mod source)
    {
        this.source = source;
        this.transform.Find("card/description").GetComponent<Localize>().SetTerm(source.description);
        this.transform.Find("card/title").GetComponent<Localize>().SetTerm(source.title);
        this.transform.Find("card/graph").GetComponent<tk2dSprite>().SetSprite(source.pic);
        this.buyGo.GetComponentInChildren<TextMeshPro>().text = source.price.ToString();
        this.lockedGo.transform.Find("text").GetComponent<TextMeshPro>().text = source.lockedText;
        // Lets other code ask, through this key, whether this entry can be bought right now.
        Master.caller.ListenEcho("AglitchIsAvailable", new Func<bool>(this.returnAvailable));
    }

    private bool returnAvailable()
    {
        // Equal amounts count as enough: with a price of 5, holding 5 or 7 pieces returns true,
        // unless the id is already unlocked.
        return this.source.price <= (int)SaveObject.Get<Progress>().recipePieces && !SaveObject.Get<Progress>().unlockedMods.Contains(this.source.id);
    }

    private void OnEnable()
    {
        // Setup may not have run yet when the card first becomes active, so nothing is shown until
        // source is set.
        if (this.source == null)
        {
            return;
        }
        // The lockedVerif check comes first, so even a bought entry shows only the locked panel
        // while it returns true.
        if (this.source.lockedVerif != null && this.source.lockedVerif())
        {
            this.lockedGo.SetActive(true);
            this.buyGo.SetActive(false);
            this.toggleGo.SetActive(false);
            this.enabledGO.SetActive(false);
            this.disabledGO.SetActive(false);
            this.unlockedGo.SetActive(false);
            return;
        }
        if (!SaveObject.Get<Progress>().unlockedMods.Contains(this.source.id))
        {
            this.lockedGo.SetActive(false);
            this.buyGo.SetActive(true);
            this.toggleGo.SetActive(false);
            this.enabledGO.SetActive(false);
            this.disabledGO.SetActive(false);
            this.unlockedGo.SetActive(false);
            return;
        }
        this.lockedGo.SetActive(false);
        this.buyGo.SetActive(false);
        // An entry marked isPureUnlock has nothing to switch, so it shows the unlocked marker
        // instead of the toggle.
        this.toggleGo.SetActive(!this.source.isPureUnlock);
        this.unlockedGo.SetActive(this.source.isPureUnlock);
        this.toggled = SaveObject.Get<Progress>().activeMods.Contains(this.source.id);
        this.UpdateToggle(true);
    }

    private void UpdateToggle(bool instant)
    {
        if (this.toggled)
        {
            this.buttonToggleText.SetTerm("glitch enabled");
            this.enabledGO.SetActive(true);
            this.disabledGO.SetActive(false);
            return;
        }
        this.buttonToggleText.SetTerm("glitch disabled");
        // The disabled marker appears only for entries that are already bought.
        if (SaveObject.Get<Progress>().unlockedMods.Contains(this.source.id))
        {
            this.disabledGO.SetActive(true);
        }
        else
        {
            this.disabledGO.SetActive(false);
        }
        this.enabledGO.SetActive(false);
    }

    public void Toggle()
    {
        AudioController.Play("click");
        // The new state is taken from the saved list rather than by flipping the field, so it
        // cannot drift from activeMods.
        this.toggled = !SaveObject.Get<Progress>().activeMods.Contains(this.source.id);
        if (this.toggled)
        {
            SaveObject.Get<Progress>().activeMods.Add(this.source.id);
        }
        else
        {
            SaveObject.Get<Progress>().activeMods.Remove(this.source.id);
        }
        this.UpdateToggle(false);
        SaveObject.Save();
    }

    public void OnSelect()
    {
        // Selecting a blocked card does nothing.
        if (this.source.lockedVerif != null && this.source.lockedVerif())
        {
            return;
        }
        if (!SaveObject.Get<Progress>().unlockedMods.Contains(this.source.id))
        {
            FPI.inst.ButtonReaction2(this.buyGo.transform);
            this.TryToBuy();
            return;
        }
        this.Toggle();
    }

    private void TryToBuy()
    {
        // Too few pieces means a silent no-op: a price of 10 with 9 pieces buys nothing.
        if ((int)SaveObject.Get<Progress>().recipePieces >= this.source.price)
        {
            this.Buy();
        }
    }

    private void Buy()
    {
        MissionMaster2.Increment("boughtGlitch", 1f);
        Progress progress = SaveObject.Get<Progress>();
        // The price is deducted through an int round-trip, so 12 pieces at a price of 5 leaves 7.
        progress.recipePieces = (ObscuredInt)((int)progress.recipePieces - this.source.price);
        SaveObject.Get<Progress>().unlockedMods.Add(this.source.id);
        if (this.source.id == "jellygenie")
        {
            MissionMaster2.Unlock("mojoTheJojoX");
        }
        if (this.source.id == "bubblesInternetGame")
        {
            MissionMaster2.Unlock("baybeeBunnyX");
        }
        // A freshly bought entry starts switched on.
        SaveObject.Get<Progress>().activeMods.Add(this.source.id);
        // Re-running OnEnable moves the card into its bought state and reads the id just added to
        // activeMods, so the card shows as enabled.
        this.OnEnable();
        FPI.inst.UpdateRecipeNumber();
        SaveObject.Save();
    }

    /// <summary>
    /// Stays null until Setup runs, and OnEnable checks for that.
    /// </summary>
    private Mod source;

    private GameObject unlockedGo;

    private GameObject lockedGo;

    private GameObject buyGo;

    private GameObject toggleGo;

    private bool toggled;

    private Transform buttonToggle;

    private Localize buttonToggleText;

    /// <summary>
    /// These markers are not looked up in Awake, so they must be assigned on the component.
    /// </summary>
    public GameObject enabledGO;

    public GameObject disabledGO;
}
