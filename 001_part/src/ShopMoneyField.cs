/*
 * Gold display refreshed on enable and on every shopUpdated; it also refreshes pop tarts and
 * clamps saved gold between 0 and 5,000,000,000,000,000 before printing it spaced.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;

public class ShopMoneyField : MonoBehaviour
{
	private TextMeshPro text;

	private void Awake()
	{
		text = GetComponent<TextMeshPro>();
		Master.caller.Listen("shopUpdated", UpdateMe);
	}

	private void UpdateMe()
	{
		FPI.inst.UpdatePopTarts();
		// The clamp writes back to the save, not only to the label.
		if (SaveObject.Get<Progress>().golds < 0)
		{
			SaveObject.Get<Progress>().golds = 0L;
		}
		if (SaveObject.Get<Progress>().golds > 5000000000000000L)
		{
			SaveObject.Get<Progress>().golds = 5000000000000000L;
		}
		text.text = UI.spacify(SaveObject.Get<Progress>().golds);
	}

	private void OnEnable()
	{
		UpdateMe();
	}
}
