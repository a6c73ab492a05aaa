/*
 * A popup that shows a card with a localized title, card text and description, an image, and a
 * frame colour chosen from the image name. Two special images open a dedicated reveal page
 * instead. Yes and No pass this popup to the callbacks stored by Show; a null callback does
 * nothing.
 */
#pragma warning disable
using I2.Loc;
using TMPro;
using System;
using UnityEngine;

public class UIBBPopup : UIPage
{
	private Action<UIItem> yesCallback;

	private Action<UIItem> noCallback;

	[SerializeField]
	private TextMeshPro titleText;

	[SerializeField]
	private TextMeshPro cardText;

	[SerializeField]
	private TextMeshPro descriptionText;

	[SerializeField]
	private tk2dSprite imageSprite;
	
	

	[SerializeField]
	private tk2dSprite cardSprite;

	[SerializeField]
	private Color[] colors;

	private Localize locotitleText;

	private Localize locodescriptionText;

	private Localize lococardText;

	protected override void Awake2()
	{
		base.Awake2();
		locotitleText = titleText.GetComponent<Localize>();
		locodescriptionText = descriptionText.GetComponent<Localize>();
		lococardText = cardText.GetComponent<Localize>();
		// The GAF2PartsPopup component is initialised from here.
		GetComponent<GAF2PartsPopup>().Awake2();
	}

	public void Show(string title, string cardText, string description, string image, Action<UIItem> yesCallback = null, Action<UIItem> noCallback = null)
	{
		// These two images return early: the popup is not shown, the callbacks are not stored, and
		// a reveal page appears after a delay of 49.
		if (image == "ui_icon_large_bb_pineapple")
		{
			PuppetMaster.WaitToDo(delegate
			{
				UI.GetPage("sc_pineappleReveal").Show();
			}, 49);
			return;
		}
		if (image == "ui_icon_large_bb_pollo")
		{
			PuppetMaster.WaitToDo(delegate
			{
				UI.GetPage("sc_polloReveal").Show();
			}, 49);
			return;
		}
		this.yesCallback = yesCallback;
		this.noCallback = noCallback;
		locotitleText.SetTerm(title);
		lococardText.SetTerm(cardText);
		// The description term is set after a delay of 5, unlike the title and card text.
		PuppetMaster.WaitToDo(delegate
		{
			locodescriptionText.SetTerm(description);
		}, 5);
		imageSprite.SetSprite(image);
		string spriteName = "";
		// The first match wins, so order matters: a name containing both "gummy" and "bb" gets the
		// pink frame, and "bb" matches anywhere in the name.
		if (image.Contains("gummy"))
		{
			spriteName = "pink";
		}
		else if (image.Contains("bb"))
		{
			spriteName = "blue";
		}
		else if (image.Contains("consumables"))
		{
			spriteName = "green";
		}
		else if (image.Contains("stopwatch"))
		{
			spriteName = "purple";
		}
		else if (image.Contains("premium") || image.Contains("opponent"))
		{
			spriteName = "orange";
		}
		else
		{
			spriteName = "turquoise";
		}
		cardSprite.SetSprite("ui_card_large_full_" + spriteName);
		Show();
	}

	private void Yes()
	{
		yesCallback?.Invoke(this);
	}

	private void No()
	{
		noCallback?.Invoke(this);
	}
}
