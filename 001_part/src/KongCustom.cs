/*
 * Supplies this game's settings and reactions to the base Kong class. GetKongKeys and SetupIAPs
 * fill in keys and register the purchasable items. GetCommonPropertiesForEvents builds the
 * analytics properties from save data. OnBoughtItem turns a purchase into saved flags, counters
 * and game calls, then saves. The ad callbacks silence or restore the BGM category and disable or
 * recover the UI. LoadUserGame initializes the save system once and then loads the save named
 * after the current username.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class KongCustom : Kong
{
	/// <summary>
	/// Static hook that OnSocialLogin calls only when willHaveCloudSave is true and a handler has
	/// been assigned.
	/// </summary>
	public static System.Action LoadCloud;
	
	/// <summary>
	/// Per-instance guard, so SaveObject.Initialize runs only on the first LoadUserGame call.
	/// </summary>
	bool saveInitialized = false;
	
	protected override void GetKongKeys()
	{
		debug = false;
		appKeyIOS 				= "YOUR_IOS_APP_KEY";
		appKeyAndroid 			= "YOUR_ANDROID_APP_KEY";
		appKeyAmazon 			= "YOUR_AMAZON_APP_KEY";

		gameIdMobile 			= 0;
		gameIdWeb				= 0;

		apiKeyMobile 			= "YOUR_MOBILE_API_KEY";
		apiKeyWeb				= "YOUR_WEB_API_KEY";
		
		adjustAppToken			= "YOUR_ADJUST_APP_TOKEN";
		adjustSaleToken			= "YOUR_ADJUST_SALE_TOKEN";
		adjustSessionToken		= "YOUR_ADJUST_SESSION_TOKEN";
		adjustInstallToken		= "YOUR_ADJUST_INSTALL_TOKEN";

		deltaEnvironmentKeySandbox 		= "YOUR_DELTADNA_SANDBOX_KEY";
		deltaEnvironmentKeyProduction 	= "YOUR_DELTADNA_PRODUCTION_KEY";
		deltaCollectURL 				= "YOUR_DELTADNA_COLLECT_URL";
		deltaEngageURL 					= "YOUR_DELTADNA_ENGAGE_URL";
		
		kongAnalyticsIDSandbox			= "YOUR_ANALYTICS_ID_SANDBOX";
		kongAnalyticsIDProduction		= "YOUR_ANALYTICS_ID_PRODUCTION";
		kongAnalyticsKey				= "YOUR_ANALYTICS_KEY";
	}
	
	protected override void SetupIAPs()
	{
		// Nine items are registered: the four pinata packs are consumable and the other five are
		// permanent. Each item gets two asset names.
		AddItem("pinatas2", "pinata pack", consumable: true,
			assetPath: new string[] { "t03_allegros2", "t02_allegros2_flash" });
		
		AddItem("pinatas3", "pinata pack", consumable: true,
			assetPath: new string[] { "t05_allegros3", "t03_allegros3_flash" });
		
		AddItem("pinatas4", "pinata pack", consumable: true,
			assetPath: new string[] { "t07_allegros4", "t04_allegros4_flash" });
		
		AddItem("pinatas5", "pinata pack", consumable: true,
			assetPath: new string[] { "t09_allegros5", "t05_allegros5_flash" });
		
		AddItem("doublegolds", "permanent premium", consumable: false,
			assetPath: new string[] { "t10_quadmojocoins", "t05_quadmojocoins_flash" });
		
		AddItem("noad", "permanent premium", consumable: false,
			assetPath: new string[] { "t08_noad", "t04_noad_flash" });
		
		AddItem("superpinatas", "permanent premium", consumable: false,
			assetPath: new string[] { "t12_partyallegros", "t06_partyallegros_flash" });
		
		AddItem("candycloner", "permanent premium", consumable: false,
			assetPath: new string[] { "t10_timecellcloner", "t05_timecellcloner_flash" });
		
		AddItem("everything", "permanent premium", consumable: false,
			assetPath: new string[] { "t30_everything", "t15_everything_flash" });
	}
	
	protected override Dictionary<string, object> GetCommonPropertiesForEvents()
	{
		// Without a verified API, no common properties are attached to events.
		if (!APIVerification())
		{
			return new Dictionary<string, object>();
		}

		if (SaveObject.isAvailable)
		{
			long keysEarned = SaveObject.Get<Progress>().numKeys;
			// Keys spent is not a tracked counter. It is the keysForChest entry at the current
			// chest level, and the balance is earned minus that. Example: numKeys 12 and
			// keysForChest[chestLevel] 5 give a balance of 7.
			long keysSpent = ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
			long keysBalance = SaveObject.Get<Progress>().numKeys - ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
			long currencyEarned = SaveObject.Get<KongStats>().earn;
			long currencySpent = SaveObject.Get<KongStats>().spent;
			long currencyBalance = (long)SaveObject.Get<Progress>().golds;
			// Player level is the door count plus the rift value cast to int.
			int playerLevel = SaveObject.Get<Progress>().numDoors + (int)SaveObject.Get<Progress>().rift;
			// The rift best is used when it is positive, otherwise the normal best, scaled by
			// 0.01. Example: bestDistanceRift 0 and bestDistance 25000 give 250.
			float maxDistance = (((float)SaveObject.Get<Progress>().bestDistanceRift > 0f) ? ((float)SaveObject.Get<Progress>().bestDistanceRift * 0.01f) : (SaveObject.Get<Progress>().bestDistance * 0.01f));
			return new Dictionary<string, object>
			{
				{
					"game_username",
					api.Services.GetUsername()
				},
				{
					"player_level",
					playerLevel
				},
				{
					"max_distance",
					maxDistance
				},
				{
					"soft_currency_balance",
					currencyBalance
				},
				{
					"soft_currency_spent",
					currencySpent
				},
				{
					"soft_currency_earned",
					currencyEarned
				},
				{
					"soft_currency_2_balance",
					keysBalance
				},
				{
					"soft_currency_2_spent",
					keysSpent
				},
				{
					"soft_currency_2_earned",
					keysEarned
				}
			};
		}
		
		// When save data is not available, events carry only the username.
		return new Dictionary<string, object>
		{
			{
				"game_username",
				api.Services.GetUsername()
			}
		};
	}

	protected override void OnBoughtItem(string item)
	{
		// The superpinata flag is read before any flag changes. SuperPinataStateChanged is sent
		// whenever it was off before this purchase, whatever item was bought.
		bool wasOn = SaveObject.Get<KongStats>().sp;
		
		// The four flag checks are independent, so "everything" passes through all of them.
		if (item == "doublegolds" || item == "everything")
		{
			SaveObject.Get<KongStats>().bg = true;
			// During a run, the cash already earned in that run is doubled right away.
			if (GameMaster.ingame)
            {
				FPI.inst.DoubleCurrentRunCash();
			}
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(15))
				SaveObject.Get<Progress>().tipsAvailable.Remove(15);
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(16))
				SaveObject.Get<Progress>().tipsAvailable.Remove(16);
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(17))
				SaveObject.Get<Progress>().tipsAvailable.Remove(17);
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(48))
				SaveObject.Get<Progress>().tipsAvailable.Remove(48);
			UI.GetPage("sc_adMultScreen", true).Hide();
		}
		
		if (item == "noad" || item == "everything")
		{
			SaveObject.Get<KongStats>().na = true;
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(19))
				SaveObject.Get<Progress>().tipsAvailable.Remove(19);
		}

		if (item == "candycloner" || item == "everything")
		{
			SaveObject.Get<KongStats>().dc = true;
			FPI.inst.GetCandyDoubler();
			UI.caller.Call("changeBoughtDoubleCandies");
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(21))
				SaveObject.Get<Progress>().tipsAvailable.Remove(21);
		}
		
		if (item == "superpinatas" || item == "everything")
		{
			SaveObject.Get<KongStats>().sp = true;
			if (SaveObject.Get<Progress>().tipsAvailable.Contains(20))
				SaveObject.Get<Progress>().tipsAvailable.Remove(20);
		}
		
		// This call does not check whether sp is now set.
		if (!wasOn)
		{
			Master.caller.Call("SuperPinataStateChanged");
		}

		
		switch (item)
		{
			// "pinatas1" feeds the first argument of GetXPinatas, while the registered packs feed
			// the second. The pb counter adds the pack size, for example 10 for pinatas4.
			case "pinatas1":
			{
				FPI.inst.GetXPinatas(1, 0);
				SaveObject.Get<KongStats>().pb += 1;
			}
			break;
			
			case "pinatas2":
			{
				FPI.inst.GetXPinatas(0, 3);
				SaveObject.Get<KongStats>().pb += 3;
			}
			break;
			
			case "pinatas3":
			{
				FPI.inst.GetXPinatas(0, 6);
				SaveObject.Get<KongStats>().pb += 6;
			}
			break;
			
			case "pinatas4":
			{
				FPI.inst.GetXPinatas(0, 10);
				SaveObject.Get<KongStats>().pb += 10;
			}
			break;
			
			case "pinatas5":
			{
				FPI.inst.GetXPinatas(0, 15);
				SaveObject.Get<KongStats>().pb += 15;
			}
			break;
		}

		// Every permanent item the player owns, whether bought now or earlier, is passed to
		// CheckFlashSale.
		if (SaveObject.Get<KongStats>().na)
		{
			FPI.inst.CheckFlashSale("noad");
		}
		if (SaveObject.Get<KongStats>().bg)
		{
			FPI.inst.CheckFlashSale("doublegolds");
		}
		if (SaveObject.Get<KongStats>().sp)
		{
			FPI.inst.CheckFlashSale("superpinatas");
		}
		if (SaveObject.Get<KongStats>().dc)
		{
			FPI.inst.CheckFlashSale("candycloner");
		}
		
		Master.caller.Call("updateNewPurchase");
		
		// Saved last, after all flags and counters have changed.
		SaveObject.Save();
	}
	
	protected override void OnAchievementsLoaded(IAchievement[] achievements)
	{
		MissionMaster2.SubmitAllAchievements();
	}
	
	protected override void LoadUserGame()
	{
		bool newSave = false;
		// newSave can be true only on the first call, because it comes from Initialize.
		if (!saveInitialized)
		{
			saveInitialized = true;
			newSave = SaveObject.Initialize("_save_", Master.version);
		}
		
		// The user's save is loaded whenever the current save name differs from the username.
		// Otherwise Load is called with an empty name only right after an Initialize that reported
		// a new save.
		if (SaveObject.saveName != api.Services.GetUsername())
		{
			SaveObject.Load(api.Services.GetUsername());
		}
		else if(newSave)
		{
			SaveObject.Load("");
		}
	}
	
	protected override void OnVideoRewarded()
	{
		// BGM is set to 0 here, and the non-rewarded close sets it to 1. Both close paths call
		// RecoverFromDisable to undo the DisableAll done when the ad opened.
		AudioController.SetCategoryVolume("BGM", 0f);
		FPI.inst.afterAdCallback();
		UI.caller.Call("RecoverFromDisable");
	}
	
	protected override void OnVideoClosedNonRewarded()
	{
		AudioController.SetCategoryVolume("BGM", 1f);
		UI.caller.Call("RecoverFromDisable");
	}
	
	protected override void OnRewardedAdOpened()
	{
		UI.caller.Call("DisableAll");
	}

	protected override void OnVideoInitFailed(IronSourceError error)
	{
		// The pending failure callback takes priority over the generic NoAdAvailable handling.
		if (FPI.inst.afterAdCallbackFailed != null)
        {
			FPI.inst.afterAdCallbackFailed();
        }
        else
        {
			FPI.inst.NoAdAvailable();
		}

		// Error code 520 selects a different localization term for the no-ad popup.
		if (error.getErrorCode() == 520)
		{
			UI.Get<I2.Loc.Localize>("pop_noAdavailable").SetTerm("pop no store");
		}
		else
        {
			UI.Get<I2.Loc.Localize>("pop_noAdavailable").SetTerm("ads unavailable");
        }

		AudioController.SetCategoryVolume("BGM", 1f);
	}
	
	protected override void OnSocialLogin()
	{
		if (willHaveCloudSave && LoadCloud != null)
		{
			LoadCloud();
		}
	}
}
