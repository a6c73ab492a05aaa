using UnityEngine;
using DG.Tweening;
using TMPro;

/// <summary>
/// The end of a run, screen after screen: the earnings cards flip one after the other and pay the
/// run's cash, then its multipliers, into the save; then a new floor's pop when one was reached,
/// then the missions page, then the debrief's last page. Each screen, ending, asks for the next.
/// </summary>
public class Debrief : MonoBehaviour
{
	public static Debrief inst;

	/// <summary>
	/// The screen the debrief is at; a run's end starts it again.
	/// </summary>
	public static int debriefStep;
	/// <summary>
	/// The pesos pals were called this run: they bring the timed double card.
	/// </summary>
	public static bool hasPaypals;
	public static int totalCurrencySpawned;

	public bool willShowBestDist;
	/// <summary>
	/// The debrief left the cards: what they still had to show is skipped.
	/// </summary>
	public bool fastForward;
	/// <summary>
	/// The golds the counter goes up to as the cards pay.
	/// </summary>
	public long targetAmount;
	long shownAmount;
	int floorsToPop;

	void Awake()
	{
		inst = this;
	}

	public void ShowDebrief()
	{
		fastForward = false;
		totalCurrencySpawned = 0;
		PlayerStatsJB stats = GameMaster.playerStats;
		floorsToPop = stats.specialEvents.Contains(SpecialEvent.NewRift) || stats.specialEvents.Contains(SpecialEvent.NewRiftFloor) ? 1 : 0;
		shownAmount = targetAmount = (long)SaveObject.Get<Progress>().golds;
		UI.GetPage("debrief", true).Show();
		UI.Get("bestDistance").gameObject.SetActive(willShowBestDist);
		PuppetMaster.SetUpdate(CountUp, "debriefCount");

		float multiplier = Mathf.Max(1f, GameMaster.multiplier);
		long cash = stats.killMoney;
		Pay("debriefCardCash", cash, 1, 20);
		Pay("debriefCardMultiplier", (long)(cash * multiplier) - cash, multiplier, 50);
		if (stats.doubleMoney)
		{
			Pay("debriefCardDouble", (long)(cash * multiplier), multiplier * 2, 80);
		}
		// The pesos pals of the run, if any, answer and fly to the timed double card.
		hasPaypals = false;
		Master.caller.Call("callPaypals");
		if (!hasPaypals)
		{
			ShowButtonsInTheFuture();
		}
		// The pinata carried through the run, if any, flies to the screen and asks to be opened.
		GameMaster.caller.Echo("usePinata");
	}

	/// <summary>
	/// The pesos pals reached the timed double card: it doubles what the run paid.
	/// </summary>
	public void ShowDebriefShowDoubleTimed2()
	{
		PlayerStatsJB stats = GameMaster.playerStats;
		float multiplier = Mathf.Max(1f, GameMaster.multiplier) * (stats.doubleMoney ? 2 : 1);
		Pay("timedDoubleCard", (long)(stats.killMoney * multiplier), multiplier * 2, 0);
	}

	/// <summary>
	/// The card flips after that many frames and pays its amount into the save.
	/// </summary>
	void Pay(string card, long amount, float multiplier, int delay)
	{
		if (amount <= 0)
		{
			return;
		}
		PuppetMaster.WaitToDo(() =>
		{
			Progress progress = SaveObject.Get<Progress>();
			progress.golds = (long)progress.golds + amount;
			SaveObject.Save();
			UI.Get<UIDebriefCard>(card).Show(amount, (long)progress.golds, multiplier);
		}, delay, card);
	}

	void CountUp()
	{
		if (shownAmount == targetAmount)
		{
			return;
		}
		shownAmount += (long)Mathf.Max(1, (targetAmount - shownAmount) * 0.1f);
		shownAmount = System.Math.Min(shownAmount, targetAmount);
		UI.Get<TextMeshPro>("debriefGolds").text = UI.spacify(shownAmount);
	}

	/// <summary>
	/// The debrief's buttons come once the cards settled; each new pay puts them off.
	/// </summary>
	public static void ShowButtonsInTheFuture()
	{
		PuppetMaster.WaitToDo(() => UI.GetPage("debriefButtons", true).Show(), 90, "debriefButtons");
	}

	public static void BumpPop(Transform t)
	{
		t.localScale = new Vector3(1.3f, 1.3f, 1f);
		t.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// The screen shown ended: the next one, skipping those with nothing to show.
	/// </summary>
	public void DecideNextDebriefScreen()
	{
		fastForward = true;
		PuppetMaster.CancelWaitToDo("debriefButtons");
		UI.GetPage("debriefButtons", true).Hide();
		debriefStep++;
		if (debriefStep == 1)
		{
			if (floorsToPop > 0)
			{
				PopNextRift();
				return;
			}
			debriefStep++;
		}
		if (debriefStep == 2)
		{
			if (MissionPicker2.hasMission)
			{
				UI.GetPage("debriefMissions", true).Show();
				return;
			}
			debriefStep++;
		}
		// The save keeps the missions collected.
		SaveObject.Save();
		UI.GetPage("debriefMissions", true).Hide();
		UI.GetPage("debrief", true).Hide();
		UI.GetPage("debriefEnd", true).Show();
	}

	/// <summary>
	/// The pop of the next floor reached, while there is one.
	/// </summary>
	public void PopNextRift()
	{
		if (floorsToPop > 0)
		{
			floorsToPop--;
			UI.GetPage("pop_newFloor", true).Show();
			// The pop showed the floor left and the one reached: the save is on the new floor,
			// its overclocks back within their caps.
			SaveObject.Get<Progress>().rift++;
			Master.caller.Call("ResetOnNewRift");
			Master.caller.Call("ResetOnNewRift2");
			SaveObject.Save();
		}
	}
}
