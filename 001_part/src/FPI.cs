using System;
using DG.Tweening;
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

	private void Awake()
	{
		inst = this;
		UI.FPI = this;
	}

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
}
