/*
 * Drives the shop and reward screens of a launched game through taps, then checks the save, the
 * stats and the text shown. The tests fill loaded prefabs with the components and colliders the
 * content would hold. A page is opened through a menu button, and parts are tapped by projecting
 * their world position to screen pixels. The constructor sets the UI camera to an orthographic
 * view of one world unit per screen pixel vertically, so the collider sizes and positions the
 * helpers give line up with taps. Page, ShopPrefab and CardPrefab must run before the menu button
 * that shows their page is tapped.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The shop from a launch: its pages come from their prefabs, which the tests fill with what the
/// prefab holds (the items' data, buttons and their colliders); the program does the rest, and the
/// player taps.
/// </summary>
public class ShopTests : LaunchTest
{
	public ShopTests()
	{
		// The UI's chest gauge, as the UI prefab holds it.
		Resources.Load<GameObject>("UI").transform.Find("chestGauge/bar").gameObject.AddComponent<tk2dClippedSprite>();
		// Runs after the chest gauge's sprite is added to the UI prefab, so the UI that comes up
		// already holds it.
		ToBlackPage();
		// The menus' state.
		PuppetMaster.gameState = GameState.Generic;
		// The UI's camera, as the UI prefab holds it.
		UI.camera = UI.instance.transform.Find("camera").GetComponent<Camera>();
		UI.camera.orthographic = true;
		// An orthographic size is half the view's height in world units, so Screen.height / 2
		// makes the view as tall in units as the screen is in pixels. Integer division drops half
		// a unit on odd heights.
		UI.camera.orthographicSize = Screen.height / 2;
		UI.camera.depth = 10;
		// The camera sits far back on z, so parts placed at z 0 are in front of it.
		UI.camera.transform.position = new Vector3(0, 0, -1000);
	}

	/// <summary>
	/// A component of the prefab; the references it gets as the game runs are left empty (a
	/// placeholder fills every reference).
	/// </summary>
	static T Part<T>(GameObject prefab, string path, float x = 0, float y = 0) where T : Component
	{
		// The path is tried first under the page itself; the fallback below handles sections the
		// page doesn't hold yet.
		Transform t = prefab.transform.Find(path);
		if (t == null)
		{
			// Under a page that isn't a placeholder, a placeholder part of the prefab.
			int slash = path.IndexOf('/');
			// For "panel/prices/full/price" the first segment is "panel" and the remainder is
			// "prices/full/price".
			string first = slash < 0 ? path : path.Substring(0, slash);
			t = prefab.transform.Find(first);
			if (t == null)
			{
				// The section comes from "parts/<page name>/<section>". SetParent with false keeps
				// its local position, rotation and scale, not its world ones.
				t = Resources.Load<GameObject>("parts/" + prefab.name + "/" + first).transform;
				t.SetParent(prefab.transform, false);
			}
			// If the remainder isn't under the section, t is null here and the next step throws.
			t = slash < 0 ? t : t.Find(path.Substring(slash + 1));
		}
		// Every call sets the local position, so a second part added on the same path must repeat
		// the coordinates or it moves the object back to 0, 0.
		t.localPosition = new Vector3(x, y, 0);
		T part = t.gameObject.AddComponent<T>();
		foreach (string runtime in new[] { "item", "myProxy", "myProxy2" })
		{
			// GetField with no binding flags finds public fields only, and types without one of
			// these names skip it.
			var field = typeof(T).GetField(runtime);
			// Only a component on another object is dropped; a field pointing at the part's own
			// object is kept, since destroying that would destroy the part.
			if (field != null && field.GetValue(part) is Component filled && filled.gameObject != t.gameObject)
			{
				Object.DestroyImmediate(filled.gameObject);
				field.SetValue(part, null);
			}
		}
		return part;
	}

	/// <summary>
	/// The pack of a page: its prefab, holding the page of that name.
	/// </summary>
	static GameObject Page(string name)
	{
		GameObject pack = Resources.Load<GameObject>(name);
		pack.AddComponent<UIPack>();
		// Not a placeholder, which would make the puppet that a page asks for as it shows.
		var page = new GameObject(name);
		page.transform.SetParent(pack.transform, false);
		// The page object is returned rather than the pack, so callers' paths are relative to the
		// page and Part looks up sections by the page's name.
		return page.AddComponent<UIPage>().gameObject;
	}

	static T Button<T>(GameObject prefab, string path, float x, float y) where T : UIButton
	{
		T button = Part<T>(prefab, path, x, y);
		// The part's own BoxCollider is sized to 100 by 100 units, which is 100 pixels square with
		// the camera set up above. Its centre is the point TapOn aims at.
		button.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		return button;
	}

	static void TapOn(Component c)
	{
		// Viewport coordinates run from 0 to 1 across the view; scaling by the screen size turns
		// them into pixels.
		Vector3 v = UI.camera.WorldToViewportPoint(c.transform.position);
		Host.Tap(new Vector2(v.x * Screen.width, v.y * Screen.height));
		// Two frames pass so the tap is handled before the caller asserts on its effects.
		Host.Step(2);
	}

	/// <summary>
	/// The shop's page: the main section with launch power in slot 1, the card for slot 1, and the
	/// panel detailing the item picked (price, level, buy button).
	/// </summary>
	static void ShopPrefab()
	{
		GameObject shop = Page("shop");
		// The page is new and empty, so this loads the "mainShop" section from the parts folder
		// and finds launchPower in it.
		ShopItem item = Part<ShopItem>(shop, "mainShop/launchPower");
		item.stat = "launchPower";
		item.costLookup = "pricesMCTier1";
		item.shopSlot = 1;
		foreach (string text in new[] { "title", "description" })
		{
			// title and description are private instance fields, so they are reached by
			// reflection. Each gets a one-entry array, so the panel's text is predictable.
			typeof(ShopItem).GetField(text, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, new[] { "launch power " + text });
		}
		item.gameObject.AddComponent<ShopItemPartButton>();
		item.gameObject.AddComponent<ShopItemPartButtonScript>();
		// The card's slot 1 matches the item's shopSlot, which links the card to the launch power
		// upgrade.
		Button<ShopButtonProxy>(shop, "cards/card1", -200, 0).shopSlot = 1;
		Part<ShopItemExtension>(shop, "panel", 200, 0);
		Part<ShopItemPartPrice>(shop, "panel/prices/full/price");
		Part<ShopItemPartShowLevel>(shop, "panel/level");
		Button<ShopItemBuyButton>(shop, "panel/buyButton", 0, -150);
		// The same coordinates as the line above are repeated because Part resets the local
		// position.
		Part<ShopItemBuyButtonScript>(shop, "panel/buyButton", 0, -150);
		Button<UIButton>(shop, "chestBox/chest", 0, 200).function = "UpgradeChest";
		Part<ShowUpgradeChest>(shop, "chestBox");
	}

	/// <summary>
	/// Taps the menu's button that calls the front end's function (a section's tab is named after
	/// the section).
	/// </summary>
	static void TapMenu(string function, string name = null)
	{
		// The menu entry is found under the UI by name; the function name is used when no separate
		// name is given. A missing entry leaves t null and the next line throws.
		Transform t = UI.instance.transform.Find("menu/" + (name ?? function));
		UIButton button;
		if (!t.TryGetComponent(out button))
		{
			// The object is switched off while the button is added and set up. Unity then runs the
			// button's Awake and OnEnable only on reactivation, after its function and collider
			// are set.
			t.gameObject.SetActive(false);
			button = t.gameObject.AddComponent<UIButton>();
			button.function = function;
			button.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			// Entries are spaced 100 units apart by sibling order with 80-unit colliders, so they
			// never overlap: sibling 0 is at x -450, sibling 3 at -150.
			t.position = new Vector3(-450 + 100 * t.GetSiblingIndex(), -350, 0);
			t.gameObject.SetActive(true);
		}
		TapOn(button);
	}

	static void OpenShop()
	{
		ShopPrefab();
		TapMenu("ShowShopSection", "mainShop");
	}

	static ShopItemBuyButton buyButton
	{
		get { return Object.FindObjectOfType<ShopItemBuyButton>(); }
	}

	static string Text<T>() where T : Component
	{
		Component part = Object.FindObjectOfType<T>();
		TextMeshPro tmp;
		// A part's text is read from a TextMeshPro when it has one, otherwise from a tk2dTextMesh.
		return part.TryGetComponent(out tmp) ? tmp.text : part.GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void AnUpgradeShowsItsLevelAndPrice_IsBoughtWithEnoughCash_AndNotPastItsLastLevel()
	{
		SaveObject.Get<Progress>().golds = 1000;
		OpenShop();
		TapOn(Object.FindObjectOfType<ShopButtonProxy>());
		Assert.Equal("1 500", Text<ShopItemPartPrice>());
		Assert.Equal("0", Text<ShopItemPartShowLevel>());

		// With 1000 golds against the 1500 shown, the buy must do nothing.
		TapOn(buyButton);
		Assert.Equal(0, (int)SaveObject.Get<Progress>().launchPower);
		Assert.Equal(1000, (long)SaveObject.Get<Progress>().golds);

		SaveObject.Get<Progress>().golds = 2000;
		TapOn(buyButton);
		Assert.Equal(1, (int)SaveObject.Get<Progress>().launchPower);
		Assert.Equal(500, (long)SaveObject.Get<Progress>().golds);
		// KongStats.spent records the 1500 paid, matching the golds drop from 2000 to 500.
		Assert.Equal(1500, (long)SaveObject.Get<KongStats>().spent);
		Assert.Equal("12 750", Text<ShopItemPartPrice>());
		Assert.Equal("1", Text<ShopItemPartShowLevel>());
		Assert.Contains("\"launchPower\"", PlayerPrefs.GetString("_save_"));
		// The transaction event is read only after further frames, so it need not be sent in the
		// same frame as the buy.
		Host.Step(10);
		Assert.Equal("upgrade_launchPower", Events.Last(e => e.Key == "economy_transactions").Value["resources_summary"]);

		SaveObject.Get<Progress>().golds = 2000000000;
		// From level 1, eight buys reach level 9. The ninth tap must find the item at its last
		// level and buy nothing.
		for (int i = 0; i < 9; i++)
		{
			TapOn(buyButton);
		}
		Assert.Equal(9, (int)SaveObject.Get<Progress>().launchPower);
		// The expected spend is every price of pricesMCTier1 but its first entry, which was paid
		// at level 1.
		Assert.Equal(2000000000 - ShopStats.pricesMCTier1.Skip(1).Sum(), (long)SaveObject.Get<Progress>().golds);
		Assert.Equal("max level", Text<ShopItemPartPrice>());
		Assert.Equal("MAX", Text<ShopItemPartShowLevel>());

		// The shop's page gone (its pack destroyed as it hides), its items answer no more.
		Object.Destroy(UI.GetPage("shop").gameObject);
		// Object.Destroy takes effect at the end of the frame, so a step must pass before the
		// items are queried.
		Host.Step(1);
		Assert.Empty(Master.caller.Echo<Vector2>("checkBoughtAdvancement"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGlitchModIsBoughtWithEnoughRecipePieces_ThenSwitchesOnAndOff_AndALockedOneIgnoresTaps()
	{
		GameObject prefab = Resources.Load<GameObject>("ui/modEntry");
		prefab.AddComponent<UIButton>();
		// The collider is sized 200 by 280 so taps land on the entry's art.
		prefab.GetComponent<BoxCollider>().size = new Vector3(200, 280, 1);
		prefab.transform.Find("buyButton/price").gameObject.AddComponent<TextMeshPro>();
		SaveObject.Get<Progress>().recipePieces = 5;
		// The first mod is locked, so a tap on its card later must leave the pieces untouched.
		Mod.mods[0].lockedVerif = () => true;
		TapMenu("ShowGlitchShop");
		ModEntry[] cards = Object.FindObjectsOfType<ModEntry>();
		// Both sides are sorted so that the order FindObjectsOfType returns doesn't matter: each
		// mod id needs exactly one card named after it.
		Assert.Equal(Mod.mods.Select(m => m.id).OrderBy(id => id), cards.Select(c => c.name).OrderBy(id => id));
		ModEntry disco = cards.Single(c => c.name == "rainbowGummies");
		Progress prog = SaveObject.Get<Progress>();

		TapOn(disco);
		Assert.Equal(5, (int)prog.recipePieces);
		Assert.Empty(prog.unlockedMods);

		prog.recipePieces = 7;
		TapOn(disco);
		// 7 pieces dropping to 1 means the test expects a price of 6, more than the 5 held at
		// first. Buying also switches the mod on.
		Assert.Equal(1, (int)prog.recipePieces);
		Assert.Equal(new[] { "rainbowGummies" }, prog.unlockedMods);
		Assert.Equal(new[] { "rainbowGummies" }, prog.activeMods);
		Assert.True(disco.enabledGO.activeSelf);
		Assert.Equal("1", UI.Get<TextMeshPro>("recipeNumber").text);
		Assert.Contains("rainbowGummies", PlayerPrefs.GetString("_save_"));

		// Once owned, each further tap toggles the mod off and on again without charging.
		TapOn(disco);
		Assert.Empty(prog.activeMods);
		Assert.True(disco.disabledGO.activeSelf);
		TapOn(disco);
		Assert.Equal(new[] { "rainbowGummies" }, prog.activeMods);

		prog.recipePieces = 100;
		TapOn(cards.Single(c => c.name == Mod.mods[0].id));
		Assert.Equal(100, (int)prog.recipePieces);
		Assert.Single(prog.unlockedMods);
		// Mod.mods is static, so the lock put on the first mod is cleared here to keep it out of
		// other tests.
		Mod.mods[0].lockedVerif = null;
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFlashSaleIsPickedAsTheMoneyShopIsPrepared_ShowsOnItsButtonAndCountsDown_AndEndsWhenItsTimeIsUp()
	{
		GameObject money = Page("sc_BuyWithMoney");
		foreach (string product in new[] { "noad", "superpinatas" })
		{
			// The buy button and its cost display share one object named after the product.
			Part<BuyWithMoneyButton>(money, product).myBuy = product;
			ShowCostOf cost = Part<ShowCostOf>(money, product);
			cost.item = product;
			cost.discountText.transform.Find("item").gameObject.AddComponent<tk2dSprite>();
			cost.fullPriceText.gameObject.AddComponent<AlignMe>();
		}
		Part<TextMeshPro>(money, "saleTime");
		Part<FlashSaleUpdateTextWithTime>(money, "saleTime");
		Part<ShowOnlyIfFlash>(money, "flash").transform.Find("mark");

		TapMenu("ShowMoneyShop");
		Host.Step(3);
		string sale = SaveObject.Get<Progress>().currentSale;
		// The product put on sale is one of the two built above and is also recorded in the
		// flash-sold list.
		Assert.Contains(sale, new[] { "noad", "superpinatas" });
		Assert.Contains(sale, SaveObject.Get<Times>().flashSold);
		Assert.Contains("59:59", Object.FindObjectOfType<FlashSaleUpdateTextWithTime>().GetComponent<TextMeshPro>().text);
		Host.Step(60);
		// Over 60 frames the countdown must lose one second.
		Assert.Contains("59:58", Object.FindObjectOfType<FlashSaleUpdateTextWithTime>().GetComponent<TextMeshPro>().text);
		GameObject mark = Object.FindObjectOfType<ShowOnlyIfFlash>().transform.GetChild(0).gameObject;
		Assert.True(mark.activeSelf);
		foreach (ShowCostOf cost in Object.FindObjectsOfType<ShowCostOf>())
		{
			// Only the cost display of the product on sale shows its discount symbol.
			Assert.Equal(cost.item == sale, cost.discountSymb.activeSelf);
		}

		// Moving the sale's finish time close lets the sale end within the next 40 frames,
		// clearing it, hiding the mark and showing "0:00".
		SaveObject.Get<Times>().saleFinish = 0.5f;
		Host.Step(40);
		Assert.Null(SaveObject.Get<Progress>().currentSale);
		Assert.False(mark.activeSelf);
		Assert.Equal("0:00", Object.FindObjectOfType<FlashSaleUpdateTextWithTime>().GetComponent<TextMeshPro>().text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void KeysFromUpgradesOpenTheChestAtItsNextLevel_AndCardsGiveTheirRewards_SuperOnlyWhenOwned()
	{
		CardPrefab();
		Progress prog = SaveObject.Get<Progress>();
		prog.chestLevel = 1;
		prog.numKeys = 13;
		prog.golds = 2000;
		OpenShop();
		UIButton chest = Object.FindObjectOfType<ShowUpgradeChest>().GetComponentInChildren<UIButton>();
		// With the chest at level 1 and 13 keys, the chest starts unavailable; the key earned by
		// the upgrade below makes it 14 and available.
		Assert.False(chest.available);

		TapOn(Object.FindObjectOfType<ShopButtonProxy>());
		TapOn(buyButton);
		Host.Step(40);
		Assert.Equal(14, prog.numKeys);
		Assert.True(chest.available);
		TapOn(chest);
		Assert.Equal(2, (int)prog.chestLevel);
		// 500 is what remains of 2000 after the 1500 upgrade, and opening the chest at level 2
		// adds every entry of chestCash[2].
		Assert.Equal(500 + ShopStats.chestCash[2].Sum(), (long)prog.golds);
		PinataCard[] cards = Object.FindObjectsOfType<PinataCard>();
		Assert.Equal(3, cards.Length);
		// The cards are given frames to come in before they are tapped.
		Host.Step(40);
		foreach (PinataCard c in cards)
		{
			TapOn(c);
		}
		Host.Step(90);
		Assert.True(UI.GetButton("pinataContinue").gameObject.activeSelf);
		// The tapped cards must end turned face on, within one degree.
		Assert.All(cards, c => Assert.Equal(0f, c.transform.eulerAngles.y, 1));

		// Nothing left to discount: the cards give cash or shards.
		prog.launchPower = 9;
		// With launch power at its last level, shopUpdated leaves no upgrade for a card to
		// discount.
		Master.caller.Call("shopUpdated");
		foreach (bool owned in new[] { false, true })
		{
			SaveObject.Get<KongStats>().sp = owned;
			FPI.inst.GetXPinatas(1, 0);
			TapMenu("OpenPinata");
			// Each pinata granted is used up by opening it, so the count is back to 0 each time,
			// and the draw is super only when sp is owned.
			Assert.Equal(0, (int)SaveObject.Get<KongStats>().nP);
			Assert.Equal(owned, Loto.isSuper);
		}
		// Only the three cards of the last pinata remain.
		Assert.Equal(3, Object.FindObjectsOfType<PinataCard>().Length);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DiscountsStackOnAnUpgradesPriceAndAreUsedUpByTheBuy()
	{
		SaveObject.Get<Progress>().golds = 750;
		ShopItem.AddDiscount("launchPower", 0.3f);
		ShopItem.AddDiscount("launchPower", 0.3f);
		OpenShop();
		TapOn(Object.FindObjectOfType<ShopButtonProxy>());
		// The asserted 735 is 1500 × 0.7 × 0.7, so the two discounts must multiply rather than add
		// (1500 × 0.4 would be 600).
		Assert.Equal("735", Text<ShopItemPartPrice>());

		TapOn(buyButton);
		Assert.Equal(1, (int)SaveObject.Get<Progress>().launchPower);
		// 750 − 735 leaves 15 golds, and the next level's price shows at full, the discounts used
		// up.
		Assert.Equal(15, (long)SaveObject.Get<Progress>().golds);
		Assert.False(SaveObject.Get<Progress>().discounts.ContainsKey("launchPower"));
		Assert.Equal("12 750", Text<ShopItemPartPrice>());

		// Overclocked, it costs billions: its discounted price too.
		Progress prog = SaveObject.Get<Progress>();
		prog.launchPower = 9;
		prog.overclockLevel = 0;
		prog.buffedOut = true;
		Object.FindObjectOfType<ShopItem>().overclockable = true;
		ShopItem.AddDiscount("launchPower", 0.19f);
		Master.caller.Call("shopUpdated");
		TapOn(Object.FindObjectOfType<ShopButtonProxy>());
		// The price is parsed after dropping the spaces used as thousands separators, as in "1
		// 500", and checked within a range of ±1000.
		Assert.InRange(long.Parse(Text<ShopItemPartPrice>().Replace(" ", "")), 2429999000, 2430001000);
		Assert.Empty(Host.errors);
	}

	/// <summary>The reward cards' prefab, as the content holds it.</summary>
	static void CardPrefab()
	{
		GameObject card = Resources.Load<GameObject>("ui/pinataCard");
		PinataCard prefab = card.AddComponent<PinataCard>();
		prefab.discountText = card.transform.Find("discountLabel/text").gameObject.AddComponent<TextMeshPro>();
		// AlignMe goes on the discount sprites of the cash and shard faces and on the rebate
		// parent of the discount face.
		foreach (Transform aligned in new[] { prefab.cashCore.transform.Find("discountSpr"), prefab.candyShardsCore.transform.Find("discountSpr"), prefab.discountCore.transform.Find("Rebates/rebateParent") })
		{
			aligned.gameObject.AddComponent<AlignMe>();
		}
	}

	[Fact]
	public void DoubleGoldsBoughtDoubleARunsCash_AndTimeOfDoubleMoneyShowsOnTheHudAndGoesDown()
	{
		SaveObject.Get<KongStats>().bg = true;
		long golds = (long)SaveObject.Get<Progress>().golds;
		RunToTheDebrief(1000);
		// The cash and multiplier cards pay the cash times the multiplier, the double card as much again.
		long paid = (long)(GameMaster.playerStats.killMoney * Mathf.Max(1f, GameMaster.multiplier));
		// The bought double golds card must pay the run's cash a second time, so the total reaches
		// golds + 2 × paid within 300 frames.
		Assert.True(Host.StepUntil(() => (long)SaveObject.Get<Progress>().golds == golds + 2 * paid, 300));

		// Not bought, with time of it left: the run's HUD shows the time, which goes down.
		GameMaster.EndSession();
		SaveObject.Get<KongStats>().bg = false;
		SaveObject.Get<Times>().doubleMoneyTimeLeft = 125;
		Launch.Play();
		Assert.True(Host.StepUntil(() => GameHelper.instance != null, 60));
		GameObject hud = new GameObject("doubleMoneyTimeLeft");
		// The HUD object is built switched off and switched on only once its text and icon exist,
		// so ShowDoubleMoneyTimeLeft's Awake and OnEnable find them.
		hud.SetActive(false);
		TextMeshPro text = hud.AddComponent<TextMeshPro>();
		new GameObject("icon").AddComponent<tk2dSprite>().transform.SetParent(hud.transform);
		hud.AddComponent<ShowDoubleMoneyTimeLeft>();
		hud.SetActive(true);
		Host.Step(2);
		Assert.Equal("2:04", text.text);
		// 120 frames must take two seconds off the shown time.
		Host.Step(120);
		Assert.Equal("2:02", text.text);
		// Time of double money left turns doubling on for the run even though it wasn't bought.
		Assert.True(GameMaster.playerStats.doubleMoney);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ThePageOfASecondPinataHoldsItsThreeCardsOnly_EachTurningAsItIsTapped()
	{
		CardPrefab();
		// Two pinatas are owned, so the menu can open one after the other.
		SaveObject.Get<KongStats>().nP = 2;
		for (int pinata = 0; pinata < 2; pinata++)
		{
			TapMenu("OpenPinata");
			PinataCard[] cards = Object.FindObjectsOfType<PinataCard>();
			Assert.Equal(3, cards.Length);
			Host.Step(40);
			foreach (PinataCard card in cards)
			{
				TapOn(card);
				Assert.True(Host.StepUntil(() => Mathf.Abs(Mathf.DeltaAngle(card.transform.eulerAngles.y, 0)) < 1, 90));
				// After each tap, the cards turned face on must be exactly the ones no longer
				// available, so an untapped card never turns.
				Assert.Equal(cards.Count(c => !c.available), cards.Count(c => Mathf.Abs(Mathf.DeltaAngle(c.transform.eulerAngles.y, 0)) < 1));
			}
			Assert.True(Host.StepUntil(() => UI.GetButton("pinataContinue").gameObject.activeSelf, 60));
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASectionButtonOfTheShopFlipsTheCardsToItsItems()
	{
		ShopPrefab();
		// Resources.Load returns the pack Page built, and the page of the same name is found under
		// it.
		GameObject shop = Resources.Load<GameObject>("shop").transform.Find("shop").gameObject;
		ShopItem opponent = Part<ShopItem>(shop, "opponentShop/opponent2");
		opponent.stat = "opponent2";
		opponent.costLookup = "pricesMCTier1";
		opponent.shopSlot = 1;
		// A second card, for a slot that no section fills, whose art holds no lock.
		GameObject graph = new GameObject("graph", typeof(MeshRenderer), typeof(tk2dSprite));
		// The "cards" section already exists from card1, so card2 is found under it and gets plain
		// art.
		graph.transform.SetParent(shop.transform.Find("cards/card2"), false);
		Button<ShopButtonProxy>(shop, "cards/card2", 200, 0).shopSlot = 2;
		TapMenu("ShowShopSection", "mainShop");
		ShopButtonProxy card = Object.FindObjectsOfType<ShopButtonProxy>().Single(c => c.shopSlot == 1);
		Assert.Same(card, Object.FindObjectsOfType<ShopItem>().Single(i => i.stat == "launchPower").myProxy);

		TapMenu("ShowShopSection", "opponentShop");
		float turned = 0;
		// The predicate can never be true, so StepUntil runs all 40 frames while it records the
		// largest angle the card turns to.
		Host.StepUntil(() => (turned = Mathf.Max(turned, Mathf.Abs(Mathf.DeltaAngle(0, card.transform.eulerAngles.y)))) < 0, 40);
		Assert.True(turned > 45);
		Assert.Same(card, Object.FindObjectsOfType<ShopItem>().Single(i => i.stat == "opponent2").myProxy);
		// The card must turn past 45 degrees and end face on, now linked to the opponent item.
		Assert.Equal(0f, card.transform.eulerAngles.y, 1);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheItemOnSaleBoughtKeepsItsSaleUntilTheNextRunBegins()
	{
		Progress prog = SaveObject.Get<Progress>();
		prog.currentSale = "noad";
		prog.wasInSale = true;
		SaveObject.Get<Times>().saleFinish = FPI.saleLength;
		Kong.BuySomething("noad", "flash", "shop");
		Assert.True(UnityPurchasing.CompletePendingPurchase());
		// A few frames let the completed purchase be applied: the no-ads flag is set while the
		// sale is kept.
		Host.Step(3);
		Assert.True(SaveObject.Get<KongStats>().na);
		Assert.Equal("noad", prog.currentSale);

		Launch.Play();
		Assert.True(Host.StepUntil(() => MainChar.instance != null, 60));
		// Starting the next run clears the sale and its flag.
		Assert.Null(prog.currentSale);
		Assert.False(prog.wasInSale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ACardCanDrawAConsumable_ShownOnTheCardAndCountedInTheSave()
	{
		CardPrefab();
		GameObject shop = Page("shop");
		string[] names = { "chiliBomb", "paparazziPepper", "twiceMoney" };
		foreach (string consumable in names)
		{
			ShopItem item = Part<ShopItem>(shop, "consumableShop/" + consumable);
			item.stat = consumable;
			item.costLookup = "pricesMCTier1";
			item.consumable = true;
			// Each consumable's art is set to a named sprite so the drawn card's icon can be
			// matched to it.
			item.transform.Find("graph").GetComponent<tk2dSprite>().SetSprite("shop_item_" + consumable);
			foreach (string text in new[] { "title", "description" })
			{
				typeof(ShopItem).GetField(text, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, new[] { consumable + " " + text });
			}
		}
		TapMenu("ShowShopSection", "consumableShop");
		PinataCard[] drawn = new PinataCard[0];
		// Pinatas are opened one at a time, up to 20, stopping at the first that draws any
		// consumable card.
		for (int pinata = 0; pinata < 20 && drawn.Length == 0; pinata++)
		{
			FPI.inst.GetXPinatas(1, 0);
			TapMenu("OpenPinata");
			Host.Step(30);
			drawn = Object.FindObjectsOfType<PinataCard>().Where(c => c.consumableCore.activeSelf).ToArray();
		}
		Assert.NotEmpty(drawn);
		Transform core = drawn[0].consumableCore.transform;
		// The drawn consumable is identified by the title shown on the card, which must match
		// exactly one name.
		string name = names.Single(n => core.Find("title").GetComponent<TextMeshPro>().text == n + " title");
		Assert.Equal(name + " description", core.Find("description").GetComponent<TextMeshPro>().text);
		Assert.Equal("ui_icon_medium_item_" + name, core.Find("item").GetComponent<tk2dSprite>().CurrentSprite.name);
		// The fields hold ObscuredInt values, unboxed and then converted to int. Earlier pinatas
		// drew none, so the saved total must equal the cards drawn by the last one.
		System.Func<int> saved = () => names.Sum(n => (int)(ObscuredInt)typeof(Progress).GetField(n).GetValue(SaveObject.Get<Progress>()));
		Assert.Equal(drawn.Length, saved());
		Assert.Empty(Host.errors);
		// Two frames pass before the save is read back. The Progress entries are held as strings
		// in the JSON, so each is parsed.
		Host.Step(2);
		var save = System.Text.Json.Nodes.JsonNode.Parse(PlayerPrefs.GetString("_save_"))["Progress"];
		Assert.Equal(drawn.Length, names.Sum(n => int.Parse(save[n].GetValue<string>())));
	}
}
