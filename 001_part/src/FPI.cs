using System;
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
	/// A page's way back (its UIReactionReturn) or its end: the page closes, leaving what is under it.
	/// </summary>
	public void HideMe(UIPage page)
	{
		page.Hide();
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

	public void GetCandyDoubler()
	{
		SaveObject.Get<KongStats>().dc = true;
	}

	public void DoubleCurrentRunCash()
	{
		GameMaster.playerStats.killMoney *= 2;
	}

	/// <summary>
	/// An item the player owns is no longer on sale: a flash sale of it ends.
	/// </summary>
	public void CheckFlashSale(string item)
	{
		if (SaveObject.Get<Progress>().currentSale == item)
		{
			FlashSale.FinishSaleForReal();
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
	/// The confirmation's yes: a new game that keeps, besides the settings, what was bought for
	/// the new game plus and counts one more of them; then the time travel cutscene.
	/// </summary>
	public void ConfirmNewGame(UIItem item)
	{
		Progress p = SaveObject.Get<Progress>();
		int ngp = p.ngp + 1, overclock = p.overclockLevel, tokenMult = p.tokenMultiplierLevel, cashMult = p.cashMultFromNewGameLevel;
		int startingCash = p.startingCashLevel, chest = p.chestLevel, candies = p.candiesTotal;
		long dust = p.candyDust;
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
		SaveObject.Save();
		SaveObject.Refresh();
		TimeTravelCutscene.Cutscene();
	}
}
