using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The front end: UI buttons and reactions call its methods by name (through UI.FPI), and the
/// store, the ads and the runs reach it through inst.
/// </summary>
public class FPI : MonoBehaviour
{
	public static FPI inst;

	/// <summary>
	/// Set by the UI before it asks for a rewarded ad: the reward, and what to do instead when no
	/// ad could be shown (when unset, the player is told no ad is available).
	/// </summary>
	public Action afterAdCallback;
	public Action afterAdCallbackFailed;

	/// <summary>
	/// What a sign-in asked for during a session does once it succeeds; the session's end drops it.
	/// </summary>
	public Action CustomLoginCallback;

	/// <summary>
	/// The run's figures that the pages show: the rift's full distance, the cash held before the
	/// run, and whether the glove's recharge tip was shown this session.
	/// </summary>
	public long totalDistance;
	public long previousGold;
	public bool firstGloveRechargeTuto;

	private void Awake()
	{
		inst = this;
		UI.FPI = this;
		Master.caller.Listen("SaveUpdated", OnSaveRefresh);
	}

	/// <summary>
	/// The device's back key: the page up that returns (UIReactionReturn) handles it.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Master.caller.Echo("return");
		}
	}

	/// <summary>
	/// The missions take their state from the save.
	/// </summary>
	public void OnSaveRefresh()
	{
		MissionMaster2.OnSaveRefresh();
	}

	#region Debrief

	public void DecideNextDebriefScreen()
	{
		Debrief.inst.DecideNextDebriefScreen();
	}

	/// <summary>
	/// A page's way back (its UIReactionReturn) or its end: the page closes, leaving what is under it.
	/// </summary>
	public void HideMe(UIPage page)
	{
		page.Hide();
	}

	public void PopNextRift2()
	{
		Debrief.inst.PopNextRift();
	}

	/// <summary>
	/// The continue of the cookinator's score table (tapToContinueBaybee): its debrief ends.
	/// </summary>
	public void EndBaybeeDebrief(UIItem button)
	{
		GameMaster.caller.Call("EndBaybeeDebrief");
	}

	/// <summary>
	/// A collected mission's reward card, one of total, opens where its strip shows it: a pinata
	/// card that the lottery draws (super for the top tiers), opening by itself and then gone. The
	/// last one opened ends the collection.
	/// </summary>
	public void OpenCard(Vector3 position, int index, int total)
	{
		// The card reads isMissionReward as it wakes, to go when the reward is received: the prefab
		// carries it while the card is made.
		PinataCard prefab = Resources.Load<GameObject>("ui/pinataCard").GetComponent<PinataCard>();
		prefab.isMissionReward = true;
		PinataCard card = Puppet.instantiate("ui/pinataCard", position + new Vector3(0, 0, -100)).GetComponent<PinataCard>();
		prefab.isMissionReward = false;
		Loto.Draw(card);
		card.BeginOverride();
		if (index == total)
		{
			PuppetMaster.WaitToDo(() => Master.caller.Call("missionFinished0"), 40);
		}
	}

	/// <summary>
	/// The continue of a mission's reward (missionContinue): its cards go.
	/// </summary>
	public void RewardReceived(UIItem button)
	{
		Master.caller.Call("rewardReceived");
	}

	/// <summary>
	/// A mission's candy reached the candy gauge: one more candy dust; the gauge is done once no
	/// candy came for a while.
	/// </summary>
	public static void AddDustInMissionPage()
	{
		Progress progress = SaveObject.Get<Progress>();
		progress.candyDust = (long)progress.candyDust + 1;
		PuppetMaster.WaitToDo(() => Master.caller.Call("finishUpdateDustGauge"), 20, "finishUpdateDustGauge");
	}

	/// <summary>
	/// A strip brought back is placed again among those its parent centres.
	/// </summary>
	public void RegisterToCenter2(Transform strip)
	{
		AlignMe align = strip.GetComponentInParent<AlignMe>();
		if (align != null)
		{
			align.GetRends();
		}
	}

	#endregion

	/// <summary>
	/// The last boss is met: its health bar shows, and follows the boss's health, a ratio of
	/// full, for the rest of the run.
	/// </summary>
	public void ShowLastBossLifebar()
	{
		UI.GetPage("bossHealth", true).Show();
		GameMaster.caller.Listen<float>("updateLastBossHealth", UpdateLastBossHealth);
	}

	private void UpdateLastBossHealth(float health)
	{
		UI.GetPage("bossHealth").transform.Find("bar").GetComponent<tk2dClippedSprite>().DOClipRight(Mathf.Clamp01(health), 0.3f);
	}

	/// <summary>
	/// A white flash over the whole screen.
	/// </summary>
	public void Flash()
	{
		UI.GetPage("WhiteFlash", true).Show(false, true);
	}

	public void NoAdAvailable()
	{
		UI.GetPage("pop_noAdavailable", true).Show();
	}

	/// <summary>
	/// Covers the game while the store's own window has the focus.
	/// </summary>
	public void ShowFocusLost()
	{
		UI.GetPage("pop_focusLost", true).Show();
	}

	/// <summary>
	/// Pinatas and super pinatas to open, added to those waiting.
	/// </summary>
	public void GetXPinatas(int pinatas, int superPinatas)
	{
		SaveObject.Get<KongStats>().nP += pinatas;
		SaveObject.Get<KongStats>().nSP += superPinatas;
	}

	/// <summary>
	/// The pinata carried through the run reached the screen: the player is asked whether to open
	/// it, and a rewarded ad opens it; then done, when given.
	/// </summary>
	public void ShowPinataAsk(Action done)
	{
		afterAdCallback = () =>
		{
			GetXPinatas(1, 0);
			if (done != null)
			{
				done();
			}
		};
		UI.GetPage("pop_pinataAsk", true).Show();
	}

	public void GetCandyDoubler()
	{
		SaveObject.Get<KongStats>().dc = true;
	}

	public void DoubleCurrentRunCash()
	{
		GameMaster.playerStats.killMoney *= 2;
	}

	/// <summary>
	/// An item the player owns is no longer on sale: a flash sale of it ends as the next run begins.
	/// </summary>
	public void CheckFlashSale(string item)
	{
		if (SaveObject.Get<Progress>().currentSale == item)
		{
			// Once, however many buys check it before the run.
			Master.caller.CancelListen("newGameplaySession", FlashSale.FinishSaleForReal);
			FlashSale.FinishSale();
		}
	}

	/// <summary>
	/// The time travel lever reached its bottom: the player is asked to confirm a new game.
	/// </summary>
	public void ShowAreYouSureNewGame()
	{
		UI.GetPage("pop_confirmNewGamePlus", true).Show();
	}

	/// <summary>
	/// The confirmation's yes: a new game that keeps, besides the settings and what was bought with
	/// money, the achievements and what was bought for the new game plus, and counts one more of
	/// them (the time travel counts for its achievement); then the time travel cutscene.
	/// </summary>
	public void ConfirmNewGame(UIItem button)
	{
		Progress p = SaveObject.Get<Progress>();
		int ngp = p.ngp + 1, overclock = p.overclockLevel, tokenMult = p.tokenMultiplierLevel, cashMult = p.cashMultFromNewGameLevel;
		int startingCash = p.startingCashLevel, chest = p.chestLevel, candies = p.candiesTotal;
		long dust = p.candyDust;
		var achievements = new System.Collections.Generic.List<Mission2Data>(MissionMaster2.achievements);
		SaveObject.NewGame();
		p = SaveObject.Get<Progress>();
		p.ngp = ngp;
		p.overclockLevel = overclock;
		p.tokenMultiplierLevel = tokenMult;
		p.cashMultFromNewGameLevel = cashMult;
		p.startingCashLevel = startingCash;
		p.chestLevel = chest;
		p.candiesTotal = candies;
		p.candyDust = dust;
		// The new save's missions were picked before it knew it was a new game plus: picked again.
		// The achievements are the player's: finished or under way, they carry on.
		MissionSave missions = SaveObject.Get<MissionSave>();
		missions.activeMissions.Clear();
		foreach (Mission2Data achievement in achievements)
		{
			if (achievement.state == Mission2State.finished)
			{
				missions.finishedIds.Add(achievement.id);
			}
			else
			{
				missions.activeMissions.Add(achievement);
			}
		}
		SaveObject.Save();
		SaveObject.Refresh();
		MissionMaster2.Call("timeTravel");
		saveMe = true;
		TimeTravelCutscene.Cutscene();
	}

	// The shop (upgrades, chest, glitch mods, pinata cards, money shop and its flash sales)

	/// <summary>
	/// The length of a flash sale once the player has seen it, in seconds.
	/// </summary>
	public const float saleLength = 3600f;

	/// <summary>
	/// Set when the save changed in a way that must be kept: it is written at the end of the frame.
	/// </summary>
	public static bool saveMe;

	/// <summary>
	/// The section of the shop that its cards (ShopButtonProxy) show: the object holding that
	/// section's ShopItems (mainShop, opponentShop, enemyShop, consumableShop).
	/// </summary>
	public static Transform currentSection;

	/// <summary>
	/// While the first opponent's tutorial runs, only that opponent can be bought.
	/// </summary>
	public bool firstOpponentTuto;

	/// <summary>
	/// The shop's panel that details the item picked.
	/// </summary>
	public static ShopItemExtension shopItemExtension
	{
		get { return FindObjectOfType<ShopItemExtension>(); }
	}

	/// <summary>
	/// The tutorials' pointer, on the UI.
	/// </summary>
	public static GameObject pointer
	{
		get { return UI.instance.transform.Find("pointer").gameObject; }
	}

	/// <summary>
	/// Cash cards from chests are worth more in new games.
	/// </summary>
	public static float moneyMultWithNewGame
	{
		get { return ShopStats.newGameGoldMult(SaveObject.Get<Progress>().cashMultFromNewGameLevel); }
	}

	/// <summary>
	/// Every permanent item of the money shop is owned.
	/// </summary>
	public static bool boughtAll()
	{
		KongStats stats = SaveObject.Get<KongStats>();
		return stats.na && stats.bg && stats.sp && stats.dc;
	}

	private void LateUpdate()
	{
		if (!SaveObject.isAvailable)
		{
			return;
		}
		Times times = SaveObject.Get<Times>();
		if (times.saleFinish > 0f)
		{
			times.saleFinish -= Time.unscaledDeltaTime;
			if (times.saleFinish <= 0f)
			{
				times.saleFinish = 0f;
				FlashSale.FinishSaleForReal();
				Master.caller.Call("NoMoreSale");
				saveMe = true;
			}
		}
		if (saveMe)
		{
			saveMe = false;
			SaveObject.Save();
		}
	}

	/// <summary>
	/// The shop's page, on the section that the button is named after: its cards show it at once
	/// as the shop comes up, and flip to it when a section button is tapped in the shop.
	/// </summary>
	public void ShowShopSection(UIItem button)
	{
		UIPage shop = UI.GetPage("shop", true);
		bool shown = shop.isShown;
		shop.Show();
		currentSection = shop.transform.Find(button.name);
		Master.caller.Call(shown ? "changedShopSection" : "changedShopSectionImmediate");
	}

	/// <summary>
	/// The money shop. Without a sale on, one is picked among its buttons once the page is up; the
	/// sale starts counting down as the player sees it, and the page shows it.
	/// </summary>
	public void ShowMoneyShop(UIItem button)
	{
		UI.GetPage("sc_BuyWithMoney", true).Show();
		if (string.IsNullOrEmpty(SaveObject.Get<Progress>().currentSale))
		{
			FlashSale.DecideForADiscount();
			PuppetMaster.WaitToDo(StartSale, 3);
		}
	}

	private void StartSale()
	{
		Progress prog = SaveObject.Get<Progress>();
		if (!string.IsNullOrEmpty(prog.currentSale) && !prog.wasInSale)
		{
			prog.wasInSale = true;
			SaveObject.Get<Times>().saleFinish = saleLength;
			saveMe = true;
			UIPage page = UI.GetPage("sc_BuyWithMoney");
			page.Hide(true, true);
			page.Show(true);
		}
	}

	/// <summary>
	/// The glitch shop: the first time it shows, a card (ModEntry) is laid out for each mod, four
	/// to a row.
	/// </summary>
	public void ShowGlitchShop(UIItem button)
	{
		UIPage page = UI.GetPage("sc_glitchShop", true);
		page.Show();
		Transform grid = page.transform.Find("mods");
		if (grid.GetComponentsInChildren<ModEntry>(true).Length == 0)
		{
			for (int i = 0; i < Mod.mods.Count; i++)
			{
				GameObject card = (GameObject)Instantiate(Resources.Load("ui/modEntry"), grid);
				card.name = Mod.mods[i].id;
				card.transform.localPosition = new Vector3(i % 4 * 220f - 330f, i / 4 * -300f, 0f);
				card.GetComponent<ModEntry>().Setup(Mod.mods[i]);
				// Shown again, the card shows the state of its mod.
				card.SetActive(false);
				card.SetActive(true);
			}
		}
		UpdateRecipeNumber();
	}

	public void UpdateRecipeNumber()
	{
		UI.Get<TextMeshPro>("recipeNumber").text = SaveObject.Get<Progress>().recipePieces.ToString();
	}

	public void UpdatePopTarts()
	{
		UI.Get<TextMeshPro>("popTartsNumber").text = SaveObject.Get<Progress>().popTarts.ToString();
	}

	/// <summary>
	/// Consumables are paid with pop tarts.
	/// </summary>
	public static void UpdateConsumableDisplay()
	{
		inst.UpdatePopTarts();
	}

	/// <summary>
	/// A pressed button pops.
	/// </summary>
	public void ButtonReaction2(Transform button)
	{
		button.localScale = Vector3.one;
		button.DOPunchScale(new Vector3(0.2f, 0.2f, 0f), 0.25f);
	}

	/// <summary>
	/// A card turns over: edge-on, it is told to change its face (FlipTransition), then it turns
	/// back and is told so (FlipFinished). The big card of the shop's panel turns slower.
	/// </summary>
	public void CardFlip(Component card)
	{
		CardFlip2(card, false);
	}

	public void CardFlip2(Component card, bool big)
	{
		float half = big ? 0.15f : 0.1f;
		Transform t = card.transform;
		t.localRotation = Quaternion.identity;
		t.DOLocalRotate(new Vector3(0f, 90f, 0f), half).SetEase(Ease.InQuad).OnComplete(() =>
		{
			if (card == null)
			{
				return;
			}
			card.SendMessage("FlipTransition", SendMessageOptions.DontRequireReceiver);
			t.localRotation = Quaternion.Euler(0f, -90f, 0f);
			t.DOLocalRotate(Vector3.zero, half).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				if (card != null)
				{
					card.SendMessage("FlipFinished", SendMessageOptions.DontRequireReceiver);
				}
			});
		});
	}

	/// <summary>
	/// Keys come with each upgrade bought: one flies from the button to the chest's gauge.
	/// </summary>
	public void SpawnKey(Vector3 position)
	{
		GameObject key = Puppet.instantiate("ui/key", position);
		key.transform.DOMove(UI.Get("chestGauge").transform.position, 0.6f).SetEase(Ease.InQuad).OnComplete(() =>
		{
			Destroy(key);
			UpdateChestGauge();
			Master.caller.Call("updateUpgradeChest");
		});
	}

	/// <summary>
	/// The keys toward the next chest level, out of those it needs.
	/// </summary>
	public void UpdateChestGauge()
	{
		Progress prog = SaveObject.Get<Progress>();
		int level = Mathf.Min(prog.chestLevel + 1, ShopStats.keysForChest.Length - 1);
		int from = ShopStats.keysForChest[level - 1];
		int needed = Mathf.Max(1, ShopStats.keysForChest[level] - from);
		LevelGauge gauge = UI.Get<LevelGauge>("chestGauge");
		gauge.SetMaxValue(needed);
		gauge.SetCurrentValue(Mathf.Clamp(prog.numKeys - from, 0, needed));
	}

	/// <summary>
	/// The keys gathered reach those of the next chest level.
	/// </summary>
	public bool ChestCanBeUpgraded()
	{
		Progress prog = SaveObject.Get<Progress>();
		int next = prog.chestLevel + 1;
		return next < ShopStats.keysForChest.Length && prog.numKeys >= ShopStats.keysForChest[next];
	}

	/// <summary>
	/// The chest's button: with the keys it needs, the chest goes up a level and opens, three cash
	/// cards from its table, the third the big one.
	/// </summary>
	public void UpgradeChest(UIItem button)
	{
		if (!ChestCanBeUpgraded())
		{
			return;
		}
		SaveObject.Get<Progress>().chestLevel++;
		MissionMaster2.Unlock("ChestLvl" + SaveObject.Get<Progress>().chestLevel);
		Master.caller.Call("updateUpgradeChest");
		UpdateChestGauge();
		ShowCards();
		for (int p = 1; p <= 3; p++)
		{
			MakeCard(p, false).ShowGetMoney(p);
		}
		saveMe = true;
	}

	/// <summary>
	/// Opens a pinata waiting (won in a run, or bought): three cards that Loto draws. Super
	/// pinatas go first, and the others are super too for a player who owns super pinatas.
	/// </summary>
	public void OpenPinata(UIItem button)
	{
		KongStats stats = SaveObject.Get<KongStats>();
		if (stats.nSP > 0)
		{
			stats.nSP--;
			Loto.isSuper = true;
		}
		else if (stats.nP > 0)
		{
			stats.nP--;
			Loto.isSuper = stats.sp;
		}
		else
		{
			return;
		}
		Loto.bigBunch = false;
		MissionMaster2.Call("pinataOpened");
		ShowCards();
		for (int i = 1; i <= 3; i++)
		{
			Loto.Draw(MakeCard(i, false));
		}
		saveMe = true;
	}

	/// <summary>
	/// The cards' page, without the cards of the last time.
	/// </summary>
	private void ShowCards()
	{
		UIPage page = UI.GetPage("pinataCards", true);
		foreach (PinataCard old in page.GetComponentsInChildren<PinataCard>(true))
		{
			Destroy(old.gameObject);
		}
		page.Show();
		UI.GetButton("pinataContinue").gameObject.SetActive(false);
	}

	/// <summary>
	/// A card from the "ui/pinataCard" prefab, third i of a row on the cards' page.
	/// </summary>
	private PinataCard MakeCard(int i, bool missionReward)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("ui/pinataCard"), UI.GetPage("pinataCards", true).transform);
		go.SetActive(false);
		go.transform.localPosition = new Vector3((i - 2) * 250f, 0f, -10f * i);
		PinataCard card = go.GetComponent<PinataCard>();
		card.isMissionReward = missionReward;
		go.SetActive(true);
		return card;
	}

	/// <summary>
	/// Candy shards won count in the run's and in the save's total.
	/// </summary>
	public void addDustThisGame(int amount)
	{
		Progress prog = SaveObject.Get<Progress>();
		prog.candyDustThisGame += amount;
		prog.candyDust = (long)prog.candyDust + amount;
	}

	public void updateDustVisualInMissions()
	{
		UI.Get<TextMeshPro>("dustInMissions").text = UI.spacify(SaveObject.Get<Progress>().candyDust);
	}

	/// <summary>
	/// The dust that the next candy needs, on the missions' page.
	/// </summary>
	public void UpdateAllDustsectionInMission()
	{
		UI.Get<TextMeshPro>("dustNeededInMissions").text = UI.spacify(ShopStats.dustNeeded);
	}
}
