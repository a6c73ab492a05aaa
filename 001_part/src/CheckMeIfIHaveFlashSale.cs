/*
 * Toggles a child named myFlash to mark sale items on a shop page. Awake gathers the buy ids of
 * all BuyWithMoneyButtons under pageToCheck, inactive ones included. On each enable, the page
 * named sc_BuyWithMoneySection4 flashes during holiday events or unfinished sales; other pages
 * flash when the recorded current sale is among the gathered ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckMeIfIHaveFlashSale : MonoBehaviour {

	#pragma warning disable 649
	[SerializeField]
	UIPage pageToCheck;
	#pragma warning restore 649

	GameObject myFlash;
	List<string> myItems = new List<string>();

	bool alreadySent;

	void Awake()
	{
		myFlash = transform.Find("myFlash").gameObject;

		BuyWithMoneyButton[] buyButtons = pageToCheck.GetComponentsInChildren<BuyWithMoneyButton>(true);
		int i = buyButtons.Length;

		while(i-->0)
		{
			myItems.Add(buyButtons[i].myBuy);
		}

		myFlash.SetActive(false);
	}

	void OnEnable() {
		if(pageToCheck.name == "sc_BuyWithMoneySection4")
		{
			if(Master.isHolidayEvent || (Master.isSale && !FPI.boughtAll()))
			{
				alreadySent = true;
				myFlash.SetActive(true);
			}
			else
			{
				myFlash.SetActive(false);
			}
		}
		else
		{
			// If no sale was recorded, the flash keeps its previous state, which is hidden after
			// Awake.
			if(!SaveObject.Get<Progress>().wasInSale) return;

			if(myItems.Contains(SaveObject.Get<Progress>().currentSale) && SaveObject.Get<Progress>().currentSale  != null)
			{
				alreadySent = true;
				SendMessage("Select", true);
				myFlash.SetActive(true);
			}
			else
			{
				myFlash.SetActive(false);
			}
		}
	}
}
