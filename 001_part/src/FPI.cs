using System;
using UnityEngine;
using DG.Tweening;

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
	/// The run's distance as a rift counts it; the golds the save held as the run ended.
	/// </summary>
	public long totalDistance;
	public long previousGold;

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
	/// A page's way back (its UIReactionReturn) or its end: the page closes, leaving what is under it.
	/// </summary>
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

	public void HideMe(UIPage page)
	{
		page.Hide();
	}

	public void PopNextRift2()
	{
		Debrief.inst.PopNextRift();
	}

	/// <summary>
	/// Turns a card over: edge-on it shows its face ("FlipTransition"), face up it tells so
	/// ("FlipFinished").
	/// </summary>
	public void CardFlip(MonoBehaviour card)
	{
		card.transform.DORotate(new Vector3(0, 90, 0), 0.15f).SetEase(Ease.InQuad).OnComplete(() =>
		{
			card.SendMessage("FlipTransition", SendMessageOptions.DontRequireReceiver);
			card.transform.DORotate(new Vector3(0, 0, 0), 0.15f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				card.SendMessage("FlipFinished", SendMessageOptions.DontRequireReceiver);
			});
		});
	}

	/// <summary>
	/// A collected mission's reward card, one of total, opens where its strip shows it: each is a
	/// pinata to open, a super pinata when the lottery says so. The last one opened ends the
	/// collection.
	/// </summary>
	public void OpenCard(Vector3 position, int index, int total)
	{
		GameObject card = Puppet.instantiate("ui/missionRewardCard", position + new Vector3(0, 0, -100));
		card.transform.localScale = Vector3.zero;
		card.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		GetXPinatas(Loto.isSuper ? 0 : 1, Loto.isSuper ? 1 : 0);
		PuppetMaster.WaitToDo(() =>
		{
			card.GetComponent<Puppet>().Pool();
			if (index == total)
			{
				Master.caller.Call("missionFinished0");
			}
		}, 40);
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
