/*
 * Runs one shop upgrade or consumable. It reads its level from a Progress field named by stat
 * through reflection, picks a cost from the costs table, the overclock price or the first entry
 * for consumables, and pushes the result to its ShopItemPart children. Awake subscribes to
 * Master.caller messages and echoes so other code can ask whether anything is buyable, new,
 * discountable or past its overclock cap; OnDestroy cancels the same set. Buy raises the saved
 * level, charges gold or a pop tart, clears this item's discounts, flags a save and broadcasts
 * shopUpdated so items and fields refresh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


public class ShopItem : MonoBehaviour
{
	public int shopSlot;
	/// <summary>
	/// Name of the Progress field holding this item's level; it is also the key into
	/// Progress.discounts and, for consumables, the echo name.
	/// </summary>
	public string stat;
	/// <summary>
	/// When set, Awake replaces costs with the static ShopStats field of this name.
	/// </summary>
	public string costLookup;
	/// <summary>
	/// Name of a bool Progress field that gates availability; the same name plus "New" is read as
	/// the new flag.
	/// </summary>
	public string availableVariable;
	[SerializeField]
	private string[] title;
	[SerializeField]
	private string[] description;
	[SerializeField]
	private string unavailableDescription;
	/// <summary>
	/// One price per level; its length is the normal level cap, and levels past it count as
	/// overclocks.
	/// </summary>
	[SerializeField]
	private long[] costs;
	[NonSerialized]
	public bool isAvailable = true;
	[NonSerialized]
	public string spriteDefinition;
	public FieldInfo availableInfo;
	public FieldInfo newInfo;
	private FieldInfo levelInfo;
	[NonSerialized]
	public ObscuredInt level;
	[NonSerialized]
	public long cost;
	public Color colorLocked;
	private ShopItemPart[] childs;
	public bool consumable;
	/// <summary>
	/// -1 means the item is not an opponent; otherwise Buy compares it with Progress.curOpponent.
	/// </summary>
	public int opponentNum = -1;
	private Progress prog;
	public UIButton myButton;
	private GameObject buyable;
	public tk2dSprite buttonSpr;
	public tk2dSprite mainSpr;
	public ShopButtonProxy myProxy;
	public bool selected;
	public bool isNew;
	private GameObject newC;
	public ProxyForMoneyShop myProxy2;
	private string baseSpriteDefinition;
	public bool overclockable;
	private Signal tutoListener;
	private Signal consumableEcho;

	protected virtual void Awake()
	{
		if (!string.IsNullOrEmpty(costLookup))
		{
			costs = (long[])typeof(ShopStats).GetField(costLookup).GetValue(null);
		}
		myButton = GetComponent<UIButton>();
		prog = SaveObject.Get<Progress>();
		// prog is cached, so a save reload must swap in the current Progress and refresh even
		// inactive items.
		Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
		Master.caller.Listen("shopUpdated", UpdateMe);
		tutoListener = Master.caller.Listen("shopUpdatedFromTuto", delegate
		{
			UpdateMe(everybody: true);
		});
		Master.caller.ListenEcho("checkCanBeBought", canBeBoughtCallback);
		// Channels suffixed with the parent's name let callers query only the items under one
		// parent object.
		Master.caller.ListenEcho("checkCanBeBought" + transform.parent.name, canBeBoughtCallback);
		Master.caller.ListenEcho("checkCanBeBought" + transform.parent.name + "New", isNewCalback);
		Master.caller.ListenEcho("getAvailableDiscounts", canBeDiscountedCallback);
		if (consumable)
		{
			// A card that draws this consumable asks for it by name (PinataCard.ShowConsumable).
			consumableEcho = Master.caller.ListenEcho(stat, () => this);
		}
		Master.caller.ListenEcho("checkBoughtAdvancement", OnCheckBought);
		Master.caller.Listen("ResetOnNewRift", ResetOverclocks);
		Master.caller.ListenEcho("MustResetOverclock", MustIReset);
		// levelInfo has to resolve before the UpdateMe at the end of Awake, which reads it.
		levelInfo = typeof(Progress).GetField(stat);
		buyable = transform.Find("buyable").gameObject;
		if (!string.IsNullOrEmpty(availableVariable))
		{
			availableInfo = typeof(Progress).GetField(availableVariable);
			newInfo = typeof(Progress).GetField(availableVariable + "New");
		}
		childs = GetComponentsInChildren<ShopItemPart>();
		// The graph sprite's starting definition name is kept as the base that UpdateMe and
		// OnEnable restore.
		baseSpriteDefinition = (spriteDefinition = transform.Find("graph").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		int index = childs.Length;
		// Children are bound to this item before the first UpdateMe so they have an item to read.
		while (index-- > 0)
		{
			childs[index].Initialize(this);
		}
		buttonSpr = GetComponent<tk2dSprite>();
		try
		{
			mainSpr = transform.Find("graph").GetComponent<tk2dSprite>();
		}
		catch
		{
		}
		UpdateMe();
	}

	/// <summary>
	/// Clamps an overclocked level back to the normal cap, e.g. level 7 with 5 costs becomes 5,
	/// writes it to the save and resets the shared overclock price counter.
	/// </summary>
	private void ResetOverclocks()
	{
		if (!consumable)
		{
			level = Mathf.Min(level, costs.Length);
			levelInfo.SetValue(SaveObject.Get<Progress>(), level);
			SaveObject.Get<Progress>().overclockPrice = 0;
		}
	}

	private bool MustIReset()
	{
		if (consumable)
		{
			return false;
		}
		// True only while the level is above the normal cap, that is while it holds overclock
		// levels.
		return level > costs.Length;
	}

	/// <summary>
	/// Reports (saved level, normal cap); consumables, and the four listed stats while locked,
	/// report (0, 0) instead.
	/// </summary>
	private Vector2 OnCheckBought()
	{
		if (consumable)
		{
			return new Vector2(0f, 0f);
		}
		if (!isAvailable)
		{
			string statName = stat;
			if (statName == "aerodynamics" || statName == "stompInDoor" || statName == "opponent6" || statName == "gummyBoost")
			{
				return new Vector2(0f, 0f);
			}
		}
		return new Vector2((int)(ObscuredInt)levelInfo.GetValue(prog), maxLevel);
	}

	private bool isNewCalback()
	{
		checkIfNew();
		return isNew;
	}

	private void UpdateLinkToSaveObject()
	{
		prog = SaveObject.Get<Progress>();
		UpdateMe(everybody: true);
	}

	public virtual void UpdateMe()
	{
		UpdateMe(everybody: false);
	}

	public virtual void UpdateMe(bool everybody)
	{
		// Inactive items skip the refresh unless everybody is set, as on save reload or the
		// tutorial message.
		if (!base.gameObject.activeInHierarchy && !everybody)
		{
			return;
		}
		try
		{
			// If the cast fails the previous level is kept and only an error is logged.
			level = (ObscuredInt)levelInfo.GetValue(prog);
		}
		catch
		{
			UnityEngine.Debug.LogError(stat + " not converted");
		}
		checkIfAvailable();
		checkIfNew();
		// At the absolute cap the last cost is shown; otherwise consumables use costs[0], items at
		// the normal cap use the overclock price from the shared counter, and the rest pay
		// costs[level], e.g. level 2 pays costs[2].
		if (isMaxMaxLevel)
		{
			cost = costs[costs.Length - 1];
			MaxLevel();
		}
		else
		{
			if (consumable)
			{
				cost = costs[0];
			}
			else if (isMaxLevel)
			{
				cost = ShopStats.overclockCosts(SaveObject.Get<Progress>().overclockPrice);
			}
			else
			{
				cost = costs[level];
			}
			if (!hasEnoughMoney)
			{
				NotEnoughMoney();
			}
			else
			{
				Available();
			}
		}
		// The locked tint is transparent when available and opaque when locked; it is applied to
		// the graph sprite below.
		if (isAvailable)
		{
			spriteDefinition = baseSpriteDefinition;
			colorLocked.a = 0f;
		}
		else
		{
			colorLocked.a = 1f;
			spriteDefinition = baseSpriteDefinition;
			if (transform.Find("graph").GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(spriteDefinition) == -1)
			{
				spriteDefinition = baseSpriteDefinition;
			}
		}
		transform.Find("graph").GetComponent<tk2dSprite>().color = colorLocked;
		updateFields();
		if (myProxy != null)
		{
			myProxy.OnUpdateMyProxy();
		}
		// The buyable marker follows canBeBoughtCallback, which is always false for consumables.
		buyable.SetActive(canBeBoughtCallback());
	}

	private void checkIfNew()
	{
		if (newInfo != null)
		{
			isNew = (bool)newInfo.GetValue(SaveObject.Get<Progress>());
			if (isNew)
			{
				makeNew();
			}
			else
			{
				makeUnNew();
			}
		}
		else
		{
			makeUnNew();
		}
	}

	private void makeUnNew()
	{
	}

	private void makeNew()
	{
	}

	private void checkIfAvailable()
	{
		if (!string.IsNullOrEmpty(availableVariable))
		{
			// The button tint changes only on a transition, not on every check.
			bool wasAvailable = isAvailable;
			isAvailable = (bool)availableInfo.GetValue(SaveObject.Get<Progress>());
			if (wasAvailable != isAvailable)
			{
				if (isAvailable)
				{
					makeAvailable();
				}
				else
				{
					makeUnavailable();
				}
			}
		}
	}

	private void makeUnavailable()
	{
		colorLocked.a = 1f;
		myButton.GetComponent<tk2dSprite>().color = colorLocked;
	}

	private void makeAvailable()
	{
		colorLocked.a = 0f;
		myButton.GetComponent<tk2dSprite>().color = colorLocked;
	}

	public long neededMoney
	{
		get
		{
			// Applies the combined discount, with negatives treated as zero: cost 1000 with
			// discount 0.28 gives round(720) = 720.
			float currentDiscount = discount;
			if (currentDiscount == 0f)
			{
				return cost;
			}
			return (long)Mathf.Round((float)cost * (1f - Mathf.Max(0f, currentDiscount)));
		}
	}

	public long fullPrice => cost;

	public float discount
	{
		get
		{
			if (prog == null)
			{
				return 0f;
			}
			if (!prog.discounts.ContainsKey(stat))
			{
				return 0f;
			}
			if (prog.discounts.Count == 0)
			{
				return 0f;
			}
			// Discounts stack multiplicatively: 0.2 and 0.1 leave 0.8 × 0.9 = 0.72 of the price,
			// rounded to two decimals, so the combined discount is 0.28.
			float remaining = 1f;
			List<float> stackedDiscounts = prog.discounts[stat];
			int index = stackedDiscounts.Count;
			while (index-- > 0)
			{
				remaining *= 1f - stackedDiscounts[index];
			}
			remaining = Mathf.Round(remaining * 100f) / 100f;
			return 1f - remaining;
		}
	}

	/// <summary>
	/// Returns the list stored in Progress when present, so changes to it alter the save; a missing
	/// key yields a fresh empty list.
	/// </summary>
	public List<float> discounts
	{
		get
		{
			if (!prog.discounts.ContainsKey(stat))
			{
				return new List<float>();
			}
			return prog.discounts[stat];
		}
	}

	private void updateFields()
	{
		int index = childs.Length;
		while (index-- > 0)
		{
			childs[index].UpdateMe();
		}
	}

	/// <summary>
	/// Reapplies the lock tint at once and schedules a full UpdateMe through PuppetMaster.WaitToDo.
	/// </summary>
	protected virtual void OnEnable()
	{
		checkIfAvailable();
		if (isAvailable)
		{
			spriteDefinition = baseSpriteDefinition;
			colorLocked.a = 0f;
		}
		else
		{
			spriteDefinition = baseSpriteDefinition;
			colorLocked.a = 1f;
			if (transform.Find("graph").GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(spriteDefinition) == -1)
			{
				spriteDefinition = baseSpriteDefinition;
			}
		}
		transform.Find("graph").GetComponent<tk2dSprite>().color = colorLocked;
		if (myProxy != null)
		{
			myProxy.UpdateToNewProxy();
		}
		if (!string.IsNullOrEmpty(spriteDefinition))
		{
			PuppetMaster.WaitToDo(UpdateMe, 1);
		}
	}

	private void NotEnoughMoney()
	{
	}

	/// <summary>
	/// Consumables are paid with pop tarts, so any positive count is enough; other items compare
	/// the discounted price with gold.
	/// </summary>
	public bool hasEnoughMoney
	{
		get
		{
			if (consumable)
			{
				if (SaveObject.Get<Progress>().popTarts <= 0)
				{
					return false;
				}
				return true;
			}
			return neededMoney <= SaveObject.Get<Progress>().golds;
		}
	}

	/// <summary>
	/// Consumables cap at 99; other items at the costs length, the point where overclocking starts.
	/// </summary>
	public bool isMaxLevel
	{
		get
		{
			if (consumable)
			{
				return level >= 99;
			}
			return level >= costs.Length;
		}
	}

	/// <summary>
	/// Absolute cap: with overclocking allowed it is the normal cap plus
	/// CharacterStats.maxOverclock for the saved overclock level, e.g. 5 costs and a max of 3 stop
	/// at 8.
	/// </summary>
	public bool isMaxMaxLevel
	{
		get
		{
			if (consumable)
			{
				return level >= 99;
			}
			if (level < costs.Length)
			{
				return false;
			}
			if (!canOverclock)
			{
				return level >= costs.Length;
			}
			return level >= costs.Length + CharacterStats.maxOverclock(SaveObject.Get<Progress>().overclockLevel);
		}
	}

	public int maxLevel => costs.Length;

	public void Available()
	{
	}

	public void MaxLevel()
	{
	}

	/// <summary>
	/// Queries the checkCanBeBought echo, which each ShopItem answers through canBeBoughtCallback.
	/// </summary>
	public static bool somethingCanBeBought => Master.caller.Echo("checkCanBeBought");

	public bool canBeBought
	{
		get
		{
			// During the first-opponent tutorial only the opponent2 item is buyable, whatever the
			// money or level.
			if (FPI.inst.firstOpponentTuto)
			{
				return stat == "opponent2";
			}
			return hasEnoughMoney && !isMaxMaxLevel && isAvailable;
		}
	}

	public bool TryToBuy()
	{
		if (canBeBought)
		{
			Buy();
			return true;
		}
		return false;
	}

	private void Buy()
	{
		bool isCurrentOpponent = false;
		// Buying an opponent that is still at level 0 records it as the new opponent.
		if (opponentNum > -1)
		{
			isCurrentOpponent = SaveObject.Get<Progress>().curOpponent == opponentNum;
			if (level == 0)
			{
				SaveObject.Get<Progress>().newOpponent = opponentNum;
			}
		}
		// The current opponent keeps the same fraction of CharacterStats.opponentHealth, read
		// before and after the level rises.
		float healthRatio = 0f;
		if (isCurrentOpponent)
		{
			healthRatio = SaveObject.Get<Progress>().curOpponentHealth / CharacterStats.opponentHealth;
		}
		// The level is raised on the save through reflection, not on the cached level field, which
		// UpdateMe reloads below.
		ObscuredInt newLevel = (ObscuredInt)levelInfo.GetValue(SaveObject.Get<Progress>());
		newLevel = (ObscuredInt)(newLevel + 1);
		levelInfo.SetValue(SaveObject.Get<Progress>(), newLevel);
		if (isCurrentOpponent)
		{
			SaveObject.Get<Progress>().curOpponentHealth = CharacterStats.opponentHealth * healthRatio;
		}
		// canOverclock still sees the level field from before the purchase, so the overclock price
		// counter grows only for buys made at or past the normal cap.
		if (canOverclock)
		{
			SaveObject.Get<Progress>().overclockPrice++;
		}
		// A consumable spends a pop tart when one is held; otherwise gold pays neededMoney, the
		// discounted price, which is why discounts are cleared only afterwards.
		if (consumable && SaveObject.Get<Progress>().popTarts > 0)
		{
			SaveObject.Get<Progress>().popTarts--;
		}
		else
		{
			Progress progress = SaveObject.Get<Progress>();
			progress.golds = (ObscuredLong)((long)progress.golds - neededMoney);
			SaveObject.Get<KongStats>().spent += neededMoney;
			// The price is copied into a local so the delayed tracking call reports the amount
			// charged here.
			long myNeededMoney = neededMoney;
			PuppetMaster.WaitToDo(delegate
			{
				Kong.TrackEconomyTransactions(transform.parent.name, "upgrade_" + stat, 0, -myNeededMoney, "Shop Screen");
			}, 10);
		}
		// Discounts are single-use and are removed once this purchase has used them.
		prog.discounts.Remove(stat);
		UpdateMe();
		AudioController.Play("BB3_SFX_Purchase_Sound");
		FPI.saveMe = true;
		// Finishing the tutorial purchase refreshes all items, including inactive ones, re-enables
		// buttons and moves the pointer off-screen.
		if (FPI.inst.firstOpponentTuto)
		{
			Master.caller.Call("shopUpdatedFromTuto");
			UIButton.RecoverFromDisableAll();
			FPI.inst.firstOpponentTuto = false;
			FPI.pointer.SetActive(false);
			FPI.pointer.transform.position = new Vector3(-10000f, -10000f, -10000f);
		}
		Master.caller.Call("shopUpdated");
		if (myProxy != null)
		{
			myProxy.OnUpdateMyProxy();
		}
		else
		{
			FPI.UpdateConsumableDisplay();
		}
		MissionMaster2.Check("buffedOut");
	}

	public string curDescription
	{
		get
		{
			if (isAvailable)
			{
				// The index is clamped into the array, so levels past the last entry, such as
				// overclocks, reuse the last description.
				return description[Mathf.Max(0, Mathf.Min(level, description.Length - 1))];
			}
			return unavailableDescription;
		}
	}

	public string curTitle
	{
		get
		{
			// Locked items other than consumables show a placeholder title.
			if (!isAvailable && !consumable)
			{
				return "??????";
			}
			return title[Mathf.Max(0, Mathf.Min(level, title.Length - 1))];
		}
	}

	private void OnDestroy()
	{
		Master.caller.CancelListen("SaveUpdated", UpdateLinkToSaveObject);
		Master.caller.CancelListen("shopUpdated", UpdateMe);
		tutoListener.Disable();
		Master.caller.CancelListenEcho("checkCanBeBought", canBeBoughtCallback);
		Master.caller.CancelListenEcho("checkCanBeBought" + transform.parent.name, canBeBoughtCallback);
		Master.caller.CancelListenEcho("checkCanBeBought" + transform.parent.name + "New", isNewCalback);
		Master.caller.CancelListenEcho("getAvailableDiscounts", canBeDiscountedCallback);
		consumableEcho?.Disable();
		Master.caller.CancelListenEcho("checkBoughtAdvancement", OnCheckBought);
		Master.caller.CancelListen("ResetOnNewRift", ResetOverclocks);
		Master.caller.CancelListenEcho("MustResetOverclock", MustIReset);
	}

	/// <summary>
	/// Appends to the product's list, creating the list first; entries stack in the discount
	/// getter.
	/// </summary>
	public static void AddDiscount(string product, float amount)
	{
		if (!SaveObject.Get<Progress>().discounts.TryGetValue(product, out var productDiscounts))
		{
			productDiscounts = new List<float>();
			SaveObject.Get<Progress>().discounts[product] = productDiscounts;
		}
		productDiscounts.Add(amount);
	}

	public bool canBeBoughtCallback()
	{
		// Consumables never count as buyable for these queries.
		if (consumable)
		{
			return false;
		}
		checkIfAvailable();
		return isAvailable && canBeBought;
	}

	protected virtual ShopItem canBeDiscountedCallback()
	{
		// Offers this item as a discount target only while it is below its normal cap and
		// available; otherwise null.
		if (isMaxLevel)
		{
			return null;
		}
		checkIfAvailable();
		if (isAvailable)
		{
			return this;
		}
		return null;
	}

	private void OnSelect(bool instant)
	{
		selected = true;
		if (instant && myProxy != null)
		{
			myProxy.Select(instant: true);
		}
	}

	private void OnUnSelect(bool instant)
	{
		selected = false;
	}

	/// <summary>
	/// Negative below the normal cap; e.g. level 7 with 5 costs is overclock level 2.
	/// </summary>
	public int overclockLevel => (int)level - costs.Length;

	public bool canOverclock
	{
		get
		{
			// Needs a non-negative saved overclock level, this item marked overclockable,
			// Progress.buffedOut, and the normal cap reached.
			if (SaveObject.Get<Progress>().overclockLevel >= 0 && overclockable && SaveObject.Get<Progress>().buffedOut)
			{
				return isMaxLevel;
			}
			return false;
		}
	}
}
