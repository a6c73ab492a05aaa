/*
 * Connects a game to several services through one persistent object: the Kongregate API for
 * analytics and stats, Unity IAP with PlayFab receipt validation for purchases, IronSource
 * rewarded video, and Google Play Games sign-in. A hidden GameObject is created before the first
 * scene loads. Awake makes it the only instance, asks the subclass for keys and store items, and
 * starts the Kongregate API; a coroutine 0.1 seconds later starts ads and social login. A purchase
 * runs BuySomething, BuyProductID, Unity IAP, ProcessPurchase, PlayFab validation, then
 * ProductBoughtAfterVerification, which hands the in-game item name to the subclass or queues it
 * until GameIsReadyForIAP. Store state, prices, pending purchases and ad availability live in
 * static fields shared by the static entry points and the instance callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IronSourceJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Subclasses supply keys, store items and the reaction to purchases, ads and sign-in through the
/// abstract members. The base class owns initialization and the routing of service callbacks.
/// </summary>
public abstract class Kong : MonoBehaviour, IStoreListener
{
    //***********************************************************************************************
    //                  PUBLICLY SETTLED VALUES - TO BE SET IN A GAME-BASIS
    //***********************************************************************************************
    #region "PUBLIC SETTLED VALUES"

    protected bool debug;

    #region IRON SOURCE


    /// <summary>
    /// These key fields are filled by the subclass in GetKongKeys. SetupKongSettings then copies
    /// the Android, mobile and production variants into the private working fields.
    /// </summary>
    protected string appKeyIOS;
    protected string appKeyAmazon;
    protected string appKeyAndroid;
    /// <summary>
    /// Passed to IronSource.Agent.init in StartIronSource, so SetupKongSettings must run before
    /// SetupSocial.
    /// </summary>
    private string appKey; //has to be kept, since its used in IronSource's methods
    #endregion

    #region SWRVE

    protected string deltaEnvironmentKeySandbox;
    protected string deltaEnvironmentKeyProduction;
    private string deltaEnvironmentKey;

    #endregion

    #region KONGREGATE ANALYTICS

    protected string kongAnalyticsIDSandbox;
    protected string kongAnalyticsIDProduction;
    private string kongAnalyticsID;
    protected string deltaCollectURL;
    protected string deltaEngageURL;
    protected string kongAnalyticsKey;

    #endregion

    #region KONGREGATE API

    protected int gameIdWeb;
    protected int gameIdMobile;
    /// <summary>
    /// Set from gameIdMobile in SetupKongSettings, and passed with apiKey to
    /// KongregateAPI.Initialize in Awake.
    /// </summary>
    private int gameId;//has to be kept, since its used in KonAPI's methods
    protected string apiKeyWeb;
    protected string apiKeyMobile;
    private string apiKey; //has to be kept, since its used in KonAPI's methods

    #endregion
    
    #region Notifications

    protected string swrveSenderId;

    #endregion
    #region Adjust

    protected string adjustAppToken;
    protected string adjustSaleToken;
    protected string adjustSessionToken;
    protected string adjustInstallToken;

    #endregion
    #endregion

    /// <summary>
    /// Static and read by SetupSocial, which runs about 0.1 seconds after Awake. Setting it later
    /// than that does not enable saved games.
    /// </summary>
    public static bool willHaveCloudSave;

	//***********************************************************************************************
	//                  KONGREGATE API - FULL ACCESS *FOR ADVANCED USERS*
	//***********************************************************************************************

    #region KONGREGATE API - FULL ACCESS

    public static KongregateAPI api;

    #endregion

    /// <summary>
    /// The single live component. Static methods reach the subclass's abstract callbacks through
    /// it, so those methods need Awake to have run first.
    /// </summary>
    private static Kong instance;
    /// <summary>
    /// Run once and cleared the next time the application regains focus; see OnApplicationFocus.
    /// </summary>
    private static Action nextFocusCallback;

    /// <summary>
    /// Last known rewarded-video availability. It is updated by the IronSource availability event
    /// and by the throttled query in GetRewardedAdsAvailable.
    /// </summary>
    private static bool _rewardedAdsAvailable;

    /// <summary>
    /// Maps between in-game item names and the shop aliases registered with the store. A full store
    /// product id is bid plus an alias.
    /// </summary>
    private static class StoreInventory
    {
        //TO DISCOVER A NEW ITEM BY ID
        private static Dictionary<string, string> ingameNameToAnalyticsType = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by both the in-game name itself and every alias. GetItemIngameName can therefore
        /// resolve either form to the in-game name.
        /// </summary>
        private static Dictionary<string, string> shopAliasesToIngameNames = new Dictionary<string, string>();
        private static Dictionary<string, string[]> ingameNameToShopAliases = new Dictionary<string, string[]>();

        /// <summary>
        /// Only in-game names of non-consumables. UpdateUserWholeIAPInventory reads it to re-grant
        /// owned items.
        /// </summary>
        public static List<string> NonConsumablesIngame = new List<string>();
        private static List<string> ConsumablesIngame = new List<string>();
        
        /// <summary>
        /// Aliases, not in-game names. These lists feed the product catalogue passed to Unity IAP
        /// and the price table.
        /// </summary>
        private static List<string> ConsumablesConstruct = new List<string>();
        private static List<string> NonConsumablesConstruct = new List<string>();
        
        /// <summary>
        /// Snapshotted on first read of Consumables or NonConsumables. Every AddItem call must come
        /// before that first read, or later items are missing from the catalogue and from
        /// RestorePurchases.
        /// </summary>
        private static string[] ConsumablesArrayCache;
        private static string[] NonConsumablesArrayCache;

        /// <summary>
        /// Dictionary.Add throws on a repeated key. Each in-game name must be unique, and no alias
        /// may equal another alias or any in-game name.
        /// </summary>
        public static void AddItem(string ingameName, string typeForAnalytics, bool isConsumable, params string[] shopAliases)
        {
            // Maps the in-game name to itself, so lookups by in-game name also succeed.
            shopAliasesToIngameNames.Add(ingameName, ingameName);
            if (isConsumable)
                ConsumablesIngame.Add(ingameName);
            else
                NonConsumablesIngame.Add( ingameName);
            // Walks the aliases from last to first. The Construct lists therefore hold them in
            // reverse order, while ingameNameToShopAliases keeps the given order.
            for (int i = shopAliases.Length; i-- > 0;)
            {
                shopAliasesToIngameNames.Add(shopAliases[i], ingameName);
                if (isConsumable)
                    ConsumablesConstruct.Add(shopAliases[i]);
                else
                    NonConsumablesConstruct.Add(shopAliases[i]);
            }
            ingameNameToShopAliases.Add(ingameName, shopAliases);
            ingameNameToAnalyticsType.Add(ingameName, typeForAnalytics);
        }

        public static string[] Consumables
        {
            get
            {
                if (ConsumablesArrayCache == null)
                {
                    ConsumablesArrayCache = ConsumablesConstruct.ToArray();
                }
                return ConsumablesArrayCache;
            }
        }

        public static string[] NonConsumables
        {
            get
            {
                if (NonConsumablesArrayCache == null)
                {
                    NonConsumablesArrayCache = NonConsumablesConstruct.ToArray();
                }
                return NonConsumablesArrayCache;
            }
        }


        /// <summary>
        /// Returns the in-game name for an alias or an in-game name. On a miss it logs an error and
        /// returns an empty string rather than null.
        /// </summary>
        public static string GetItemIngameName(string shopAlias)
        {
            string ingameItem;
            if (shopAliasesToIngameNames.TryGetValue(shopAlias, out ingameItem))
            {
                return ingameItem;
            }
            else
            {
                Debug.LogError("ERROR: No store inventory item with store alias '"+ shopAlias + "' found!");
                return "";
            }
        }

        public static string GetItemAnalyticsType(string ingameName)
        {
            string analyticsType;
            if (ingameNameToAnalyticsType.TryGetValue(ingameName, out analyticsType))
            {
                return analyticsType;
            }
            else
            {
                Debug.LogError("ERROR: No store inventory item with store alias '" + ingameName + "' found!");
                return "";
            }
        }

        /// <summary>
        /// Returns the first alias, in registration order, that contains the suffix. With a null or
        /// empty suffix it returns the first alias. Example: aliases {"gems", "gems_sale"} with
        /// suffix "sale" return "gems_sale"; with no suffix they return "gems". It returns null if
        /// nothing matches.
        /// </summary>
        public static string GetItemShopName(string ingameName, string suffix = null)
        {
            {
                string[] shopAliases;
                if (ingameNameToShopAliases.TryGetValue(ingameName, out shopAliases))
                {
                    for (int i =-1; ++i < shopAliases.Length;)
                    {
                        if (string.IsNullOrEmpty(suffix) || shopAliases[i].Contains(suffix))
                            return shopAliases[i];
                    }
                }
            }
            Debug.LogError("ERROR: No store inventory item of ingame name '" + ingameName + "' and suffix '" + suffix + "' found!");
            return null;
        }

        public static string[] GetItemShopAliases(string ingameName)
        {
            string[] shopAliases;
            if (ingameNameToShopAliases.TryGetValue(ingameName, out shopAliases))
            {
                return shopAliases;
            }
            else
            {
                Debug.LogError("ERROR: No store inventory item of name '" + ingameName + "' found!");
                return null;
            }
        }


        /// <summary>
        /// A linear search of the consumable in-game names. Any name not registered as consumable,
        /// unknown names included, counts as non-consumable.
        /// </summary>
        public static bool IsConsumable(string ingameName)
        {
            return ConsumablesIngame.Contains(ingameName);
        }

        /// <summary>
        /// Ownership means the Unity IAP product for any alias holds a receipt. This needs
        /// m_StoreController, which is set in OnInitialized.
        /// </summary>
        public static bool UserHasItem(string ingameName)
        {
            string[] shopAliases = GetItemShopAliases(ingameName);
            if (shopAliases == null)
                return false;
            for (int i = shopAliases.Length; i-->0;)
            {
                if (m_StoreController.products.WithID(bid+shopAliases[i]).hasReceipt)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Set only by MakeEverythingAvailableForFree. When true, purchases and rewarded ads are
    /// granted immediately without the store or IronSource.
    /// </summary>
    private static bool demoModeOrInEditor = false;

    /// <summary>
    /// Set once prices are read in OnInitialized or ReceiveItemPrice. Together with
    /// hasPlayFabUserInventory it makes iapReady true.
    /// </summary>
    private static bool hasGameInventory = false;
    private static bool hasPlayFabUserInventory = false;

    /// <summary>
    /// Keyed by shop alias without the bid prefix; the value is the store's localized price string.
    /// </summary>
    private static Dictionary<string, string> prices = new Dictionary<string, string>();

    /// <summary>
    /// Grants that arrived before the game called GameIsReadyForIAP. They run in order when it
    /// does.
    /// </summary>
    private static List<Action> delayedIAPAction = new List<Action>();
    /// <summary>
    /// Sets gameReady, so later verified purchases reach OnBoughtItem directly. Queued grants then
    /// run; the loop re-reads Count, so an action added while the queue runs also executes.
    /// </summary>
    public static void GameIsReadyForIAP()
    {
        gameReady = true;
        {
            int i = -1;
            while (++i < delayedIAPAction.Count)
            {
                delayedIAPAction[i]();
            }
        }
    }


	/// <summary>
	/// The subclass must fill the protected key, id and token fields here. SetupKongSettings calls
	/// it before reading any of them.
	/// </summary>
	protected abstract void GetKongKeys();

    /// <summary>
    /// The subclass registers its store items here through AddItem. Awake calls it before the store
    /// is initialized or any inventory array is read.
    /// </summary>
    protected abstract void SetupIAPs();

    #region Ad Call Backs

	/// <summary> Will be triggered if an ad is closed before being finished and not rewarded </summary>
    protected abstract void OnVideoClosedNonRewarded();


	/// <summary> Will be triggered if an ad is closed after being finished and thus giving a reward </summary>
    protected abstract void OnVideoRewarded();
    /// <summary>
    /// Invoked from IronSource's opened event through OnRewardedAdOpenedInside.
    /// </summary>
    protected abstract void OnRewardedAdOpened();


	/// <summary> Will be triggered if no ad is available or an ad fails to show </summary>
    protected abstract void OnVideoInitFailed(IronSourceError error);

    #endregion

	#region IAP

    /// <summary>
    /// Receives the in-game name, not the shop alias. It may be called more than once for the same
    /// non-consumable, through restore, recovery and inventory events, so the subclass should
    /// tolerate repeats.
    /// </summary>
    protected abstract void OnBoughtItem(string item);

    /// <summary>
    /// Called when the Kongregate API becomes ready and when it reports a user change.
    /// </summary>
    protected abstract void LoadUserGame();

	#endregion
    
	#region LISTENERS

    #endregion
	#region HELPER FUNCTIONS

    #region KONGREGATE ANALYTICS

    #endregion
    #region KONGREGATE API - FULL ACCESS     

    /// <summary>
    /// Not called directly. AddEvent registers it as the API's common-properties callback, so its
    /// result is attached to each analytics event.
    /// </summary>
    protected abstract Dictionary<string, object> GetCommonPropertiesForEvents();

    /// <summary>
    /// Each read may query IronSource; see GetRewardedAdsAvailable for the 60-second throttle.
    /// </summary>
    public static bool rewardedAdsAvailable
    {
        get { return GetRewardedAdsAvailable(); }
    }
    


    public static void MakeEverythingAvailableForFree()
    {
        demoModeOrInEditor = true;
    }

	#endregion

    /// <summary>
    /// Zero currency changes are left out of the event rather than sent as 0. Example: soft 0 and
    /// hard 5 send only hard_currency_change = 5.
    /// </summary>
    public static void TrackEconomyTransactions(string type, string resources_summary, int hard_currency_change, long soft_currency_change, string context_of_offer)
    {
        Dictionary<string, object> otherProps = new Dictionary<string, object>();
        otherProps.Add("type", type);
        otherProps.Add("resources_summary", resources_summary);
        otherProps.Add("context_of_offer", context_of_offer);

        if (soft_currency_change != 0)
        {
            otherProps.Add("soft_currency_change", soft_currency_change);
        }
        if (hard_currency_change != 0)
        {
            otherProps.Add("hard_currency_change", hard_currency_change);
        }
        AddEvent("economy_transactions", otherProps);
    }
    
    /// <summary>
    /// Returns silently, with only the warning from APIVerification, when the API failed to
    /// initialize.
    /// </summary>
    public static void AddEvent(string eventName, Dictionary<string, object> eventStats)
    {
        if (!APIVerification())
        {
            return;
        }

        // Re-registers the callback on every event, and it reads instance. Events need Awake to
        // have run.
        KongregateAPI.GetAPI().Analytics.SetCommonPropsCallback(() => instance.GetCommonPropertiesForEvents());
        api.Analytics.AddEvent(eventName, eventStats);
    }

    public static void SubmitStat(String stat, long value)
    {
        if (!APIVerification())
        {
            return;
        }
        api.Stats.Submit(stat, value);
    }
    
    /// <summary>
    /// Guards every API use. api stays null if KongregateAPI.Initialize threw in Awake, because
    /// that exception is swallowed there.
    /// </summary>
    public static bool APIVerification()
    {
        if(api == null)
        {
            Debug.LogWarning("Kongregate API not properly set up");
            return false;
        }
        return true;
    }

    public static void SubmitStat(String stat, Int32 value)
    {
        if (!APIVerification())
        {
            return;
        }
        api.Stats.Submit(stat, value);
    }

    public static void SubmitStat(String stat)
    {
        if (!APIVerification())
        {
            return;
        }
        // The stat-only overload submits an increment of 1.
        api.Stats.Submit(stat, 1);
    }



	#endregion

	/// <summary> Does a social action if the user is logged in and authenticated, and does an auto login to man the focus lost if necessary </summary>
	/// <param name="socialAction">What to do once the user is logged in. They "will" be logged in </param>
	/// <param name="autoLogin">If true, will do the auto-login as the main focus lost. If false, will "trigger" it and then give you the focus lost</param>
	public static void CallSocial(Action socialAction, bool autoLogin = true)
	{
		// An authenticated user gets the action run at once.
		if (Social.localUser.authenticated)
		{
			socialAction();
			return;
		}
		// If autoLogin is false and the user is not authenticated, nothing happens. When login
		// runs, the action is run only on success.
		if (autoLogin)
		{
			SocialLogin(socialAction);
		}
	}

	/// <summary>
	/// Example: context "shop" and suffix "sale" record "shop_sale" as the offer context.
	/// </summary>
	public static void BuySomething(string ingameName, string suffix, string context)
    {
        // Demo mode grants the item at once with no store call and no analytics.
        if (demoModeOrInEditor)
        {
            instance.OnBoughtItem(ingameName);
            return;
        }
        if (m_StoreController != null)
        {
            // An owned non-consumable is re-granted through the recovery path instead of being
            // bought again. Recovery also needs a matching PlayFab inventory entry; see
            // TryToRecuperateWithShopName.
            if (!StoreInventory.IsConsumable(ingameName) && TryToRecuperate(ingameName))
            {
                return;
            }
        }

        // Starts store initialization if it has not begun. The purchase attempt below still runs
        // at once and reports "purchasing not initialized" if the store is not ready yet.
        GetGameInventory();
        string shopName = StoreInventory.GetItemShopName(ingameName, suffix);
        // purchaseFields must be set before BuyProductID, which sends them with StartPurchase and
        // FinishPurchase.
        SetStoreAnalytics(context + "_" + suffix, StoreInventory.GetItemAnalyticsType(ingameName));
        BuyProductID(shopName);
        
    }

    public static bool UserHasItem(string ingameName)
    {
        return StoreInventory.UserHasItem(ingameName);
    }

    /// <summary>
    /// Returns "??" until OnInitialized or ReceiveItemPrice has filled the price for that alias.
    /// </summary>
    public static string GetItemPrice(string ingameName, string suffix = null)
    {
        GetGameInventory();
        string shopName = StoreInventory.GetItemShopName(ingameName, suffix);
        string sellPrice;
        if (prices == null || !prices.TryGetValue(shopName, out sellPrice))
        {
            sellPrice = "??";
        }
        return sellPrice;
    }

    /// <summary>
    /// True only after both the store price table and the PlayFab inventory have loaded, or in demo
    /// mode.
    /// </summary>
    public static bool iapReady
    {
        get
        {
            return (hasGameInventory && hasPlayFabUserInventory) || demoModeOrInEditor;
        }
    }

    /// <summary>
    /// If the store is not up yet, the method stores itself as the single OnInitializedCallback and
    /// starts initialization. OnInitialized runs it again once and then clears it.
    /// </summary>
    public static void RestorePurchases()
    {
        if (!iapInitialized)
        {
            OnInitializedCallback = RestorePurchases;
            InitializePurchasing();
            return;
        }
        // Tries every registered alias, consumables included. A consumable that is recovered is
        // also confirmed to Unity IAP inside ProductBoughtAfterVerification.
        for (int i = StoreInventory.Consumables.Length; i-->0;)
        {
            TryToRecuperateWithShopName(StoreInventory.Consumables[i]);
        }
        for (int i = StoreInventory.NonConsumables.Length; i-- > 0;)
        {
            TryToRecuperateWithShopName(StoreInventory.NonConsumables[i]);
        }
    }

    #region ADS (REWARDED FOR CAMPAIGN)

    protected void AddItem(string ingameName, string typeForAnalytics, bool consumable, params string[] assetPath)
    {
        StoreInventory.AddItem(ingameName, typeForAnalytics, consumable, assetPath);
    }

    /// <summary>
    /// Clearing the cooldown forces a fresh IronSource availability query in the check below,
    /// instead of the value cached for up to 60 seconds.
    /// </summary>
    public static void ShowRewardedAd(string reason, string context)
    {
        rewardedAdAvailableVerifInCooldown = false;
        if (rewardedAdsAvailable)
        {
            AddEvent("ad_start", new Dictionary<string, object>()
            {
                { "is_optional", true },
                { "ad_type", reason },
                { "context_of_offer", context },
            });
            // The ad_start event is still sent in demo mode before the reward is granted directly.
            if (demoModeOrInEditor)
            {
                instance.OnVideoRewardedInside();
                return;
            }
            IronSource.Agent.showRewardedVideo(reason);
        }
        else
        {
            // Unavailability is reported through the same callback as a show failure, with code
            // -1.
            instance.OnVideoInitFailed(new IronSourceError(-1, "No ad available"));
        }
    }

    #endregion


    #region GUTS

    /// <summary>
    /// Runs before the first scene loads, so the component exists before any scene script calls the
    /// static methods.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void InstantiateKongregateGameObject() {
		GameObject root = new GameObject();
		root.AddComponent<KongCustom>();
		// HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
		root.hideFlags = HideFlags.HideAndDontSave;
    }

    private void Awake()
    {
        this.gameObject.name = "KongObj";
        // Any component created after the first one destroys its own GameObject. The first
        // instance stays the only one.
        if (instance != null)
        {
            Debug.LogError("Don't manually instantiate the Kongregate Game Object");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        // Order matters. Keys must be copied before SetupIAPs and before KongregateAPI.Initialize
        // uses gameId and apiKey.
        SetupKongSettings();
        SetupIAPs();
        DontDestroyOnLoad(this.gameObject);
        // Example: identifier "com.studio.game" and alias "gems" give the store product id
        // "com.studio.game.gems".
        bid = Application.identifier + ".";

        try
        {
            api = KongregateAPI.Initialize(gameId, apiKey);
        }
        catch { }

        if (APIVerification())
        {
            api.Mobile.ButtonSetNativeRendering(false);
            api.SetEventBundleListener(this.gameObject, EventCallbackMobile);
        }
        StartCoroutine(SetupPart2());
    }

    /// <summary>
    /// Waits 0.1 seconds before starting ads and social login. If the API became ready before this,
    /// OnAPIReady runs here; otherwise the READY event triggers it.
    /// </summary>
    IEnumerator SetupPart2()
    {
        yield return new WaitForSeconds(0.1f);
        SetupSocial();
        if (APIVerification())
        {
            if (api.IsReady())
            {
                OnAPIReady();
            }
        }
        
    }

    /// <summary>
    /// The pending focus callback runs only on regaining focus, and only once.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (KongregateAPI.GetAPI() == null)
            return;
        if (focusStatus)
        {
            KongregateAPI.GetAPI().OnResume();
            if(nextFocusCallback != null) {
                nextFocusCallback();
                nextFocusCallback = null;
                return;
            }
        }
        else
        {
            KongregateAPI.GetAPI().OnPause();
        }
    }

    /// <summary>
    /// Forwards pause state to IronSource, as its SDK expects from the host app.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

	/// <summary> Sets up the global variable called appKey </summary>
    private void SetupKongSettings()
    {

        // Always picks the Android, mobile and production values, whatever the platform. It must
        // follow GetKongKeys, which fills the source fields.
        GetKongKeys();
        appKey = appKeyAndroid;
        gameId = gameIdMobile;
        apiKey = apiKeyMobile;
        kongAnalyticsID = kongAnalyticsIDProduction;
        deltaEnvironmentKey = deltaEnvironmentKeyProduction;
        KongregateAPI.Settings.AdjustEnvironment = "production";
        KongregateAPI.Settings.Debug = debug;
        KongregateAPI.Settings.DeltaEnvironmentKey = deltaEnvironmentKey;
        KongregateAPI.Settings.DeltaCollectUrl = deltaCollectURL;
        KongregateAPI.Settings.DeltaEngageUrl = deltaEngageURL;
        KongregateAPI.Settings.KongAnalyticsId = kongAnalyticsID;
        KongregateAPI.Settings.KongAnalyticsKey = kongAnalyticsKey;
        KongregateAPI.Settings.AdjustAppToken = adjustAppToken;

		// Maps Kongregate event names to the Adjust event tokens supplied by the subclass.
		KongregateAPI.Settings.AdjustEventTokenMap = new Dictionary<string, object>()
		{
			{ "sale", adjustSaleToken },
			{ "session", adjustSessionToken },
			{ "install", adjustInstallToken },
		};
    }

    /// <summary>
    /// Loads the user's game, starts the store, then logs the initialized event and stat.
    /// </summary>
    private void OnAPIReady()
    {
        LoadUserGame();
        GetGameInventory();
        SubmitInitialized();
    }

    private void SubmitInitialized() {
		AddEvent("initialized", new Dictionary<string, object>()
		{
			{ "value", 1 },
		});
		SubmitStat("initialized", 1);
    }
    
    /// <summary>
    /// Drops the JSON payload; only the event name is used.
    /// </summary>
    private void EventCallbackMobile(string eventName, string eventJSON)
    {
        EventCallback(eventName);
    }

	/// <summary> Called when the Kongregate API sends data from the game client to the web wrapper or the other way around </summary>
	/// <param name="eventName">The name of the event being submitted</param>
    
    private void EventCallback(string eventName)
    {
        // Every event, handled or not, ends with GetGameInventory. That call returns at once when
        // the store is ready or already initializing.
        switch (eventName)
        {
            case "KONG_API_EVENT_READY":
                OnAPIReady();
                break;
            case "KONG_API_EVENT_USER_CHANGED":
                OnUserChanged();
                break;
            case "KONG_API_EVENT_USER_INVENTORY":
                // Re-grants every owned non-consumable through OnBoughtItem.
                UpdateUserWholeIAPInventory();
                break;
            case "KONG_API_EVENT_RECEIPT_VERIFICATION_COMPLETED":
                break;
            default:
                break;
        }
        // Re-fetch the store inventory
        GetGameInventory();
    }

    #endregion

    #region SOCIAL

    /// <summary>
    /// IronSource starts here too, so ads are not initialized until this coroutine step runs.
    /// </summary>
    private void SetupSocial()
    {
        StartIronSource();
        PlayGamesClientConfiguration config;
        // Saved games are requested only when willHaveCloudSave was set beforehand.
        if (willHaveCloudSave)
        {
            config = new PlayGamesClientConfiguration.Builder()
                .AddOauthScope("profile")
                .EnableSavedGames()
                .RequestIdToken()
                .RequestServerAuthCode(false)
                .Build();
        }
        else
        {
            config = new PlayGamesClientConfiguration.Builder()
                .AddOauthScope("profile")    
                .RequestIdToken()
                .RequestServerAuthCode(false)
                .Build();           
        }

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = debug;
        PlayGamesPlatform.Activate();
        // After a failed login the flag persists in PlayerPrefs. Automatic login stays off on
        // later launches until a login through CallSocial succeeds.
        if (!preventAutoSocialLogin)
        {
            SocialLogin();
        }
    }

    /// <summary>
    /// With uponRefresh true it does nothing; the event handler always passes false.
    /// </summary>
    private void OnUserChanged(bool uponRefresh = false)
    {
        if (!uponRefresh)
        {
            LoadUserGame();
        }
    }

    /// <summary>
    /// On success the action runs first, then achievements load into OnAchievementsLoaded, and the
    /// subclass's OnSocialLogin is called.
    /// </summary>
    private static void SocialLogin(Action socialAction = null)
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                if (socialAction != null)
                {
                    socialAction();
                }
                Social.LoadAchievements(instance.OnAchievementsLoaded);
                preventAutoSocialLogin = false;
                instance.OnSocialLogin();
            }
            else
            {
                preventAutoSocialLogin = true;
            }
        });
    }

    /// <summary>
    /// Stored as an int in PlayerPrefs, 1 for true and 0 for false, so it survives restarts.
    /// </summary>
    private static bool preventAutoSocialLogin
    {
        get { return PlayerPrefs.GetInt("preventAutoSocialLogin", 0) == 1; }
        set { PlayerPrefs.SetInt("preventAutoSocialLogin", value ? 1 : 0);  }
    }

    protected abstract void OnSocialLogin();

    protected abstract void OnAchievementsLoaded(IAchievement[] achievements);

    #endregion


    #region IAP

    /// <summary>
    /// Iterates from the end of the non-consumable list. Each item with a store receipt is granted
    /// again.
    /// </summary>
    private void UpdateUserWholeIAPInventory()
    {
        for (int j = StoreInventory.NonConsumablesIngame.Count; j-- > 0;)
        {
            string ingameName = StoreInventory.NonConsumablesIngame[j];
            if (UserHasItem(ingameName))
            {
                OnBoughtItem(ingameName);
            }
        }
    }

    /// <summary>
    /// Registers every alias under bid as consumable or non-consumable. UnityPurchasing then
    /// reports back on this object through OnInitialized or OnInitializeFailed.
    /// </summary>
    private void InitializePurchasing(string [] iapC, string[] iapN) {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = -1; ++i < iapC.Length;)
        {
            builder.AddProduct(bid + iapC[i], ProductType.Consumable);
        }
        for (int i = -1; ++i < iapN.Length;)
        {
            builder.AddProduct(bid + iapN[i], ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both the controller and the extension provider are assigned together in OnInitialized.
    /// </summary>
    private static bool iapInitialized
    {
        get
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
    }

    /// <summary>
    /// Tries aliases from last to first and stops at the first one recovered.
    /// </summary>
    private static bool TryToRecuperate(string ingameName)
    {
        string[] shopAliases = StoreInventory.GetItemShopAliases(ingameName);
        {
            for (int i = shopAliases.Length; i-- > 0;)
            {
                if (TryToRecuperateWithShopName(shopAliases[i]))
                {
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Recovery requires both a local store receipt and a PlayFab inventory item whose ItemId
    /// equals the full product id. It needs playFabUserInventory to have loaded.
    /// </summary>
    private static bool TryToRecuperateWithShopName(string shopName)
    {
        Product p = m_StoreController.products.WithID(bid + shopName);
        if (p != null && p.hasReceipt)
        {
            for (int i = 0; i < playFabUserInventory.Inventory.Count; ++i)
            {
                if (bid + shopName == playFabUserInventory.Inventory[i].ItemId)
                {
                    // onRecuperate true makes ProductBoughtAfterVerification confirm a recovered
                    // consumable.
                    ProductBoughtAfterVerification(p, true);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only the text after the last dot is matched against the aliases. Example:
    /// "com.studio.game.gems" is matched as "gems".
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string shopName = args.purchasedProduct.definition.id;
        shopName = shopName.Substring(shopName.LastIndexOf(".") + 1);
        if (Array.IndexOf(StoreInventory.NonConsumables, shopName) > -1 || Array.IndexOf(StoreInventory.Consumables, shopName) > -1)
        {
            KongPurchaseProcess(args);
            // Pending keeps the transaction open in Unity IAP until a validation callback in
            // KongPurchaseProcess calls ConfirmPendingPurchase.
            return PurchaseProcessingResult.Pending;
        }

        if (APIVerification())
        {
            KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "Unrecognized product", new Dictionary<string, object>()
            {
                {"type", "failure"},
            });
        }
        // Complete closes an unknown product's transaction at once, after the failure is logged.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Unwraps the Unity IAP Google Play receipt. The outer JSON's "Payload" string holds another
    /// JSON with the "json" receipt and its "signature".
    /// </summary>
    private void KongPurchaseProcess(PurchaseEventArgs args)
    {
        Dictionary<string, object> receipt = Json.Deserialize(args.purchasedProduct.receipt) as Dictionary<string, object>;
        Dictionary<string, object> payload = Json.Deserialize(receipt["Payload"] as string) as Dictionary<string, object>;
        Dictionary<string, object> json = Json.Deserialize(payload["json"] as string) as Dictionary<string, object>;
        // Order id is the pending-purchase key; it falls back to an empty string if absent.
        String receiptOrderID = json.ContainsKey("orderId") ? json["orderId"] as string : string.Empty;
        mPendingPurchases[receiptOrderID] = args.purchasedProduct;

        string googleReceiptJSON = payload["json"] as string;
        string googleSignature = payload["signature"] as string;

        PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
        {
            CurrencyCode = args.purchasedProduct.metadata.isoCurrencyCode,
            PurchasePrice = (uint)(args.purchasedProduct.metadata.localizedPrice * 100),
            ReceiptJson = googleReceiptJSON,
            Signature = googleSignature
        }, (ValidateGooglePlayPurchaseResult result) =>
        {
            Debug.Log("Validation successful!");
            ProductBoughtAfterVerification(args.purchasedProduct, false);
            if (APIVerification())
            {
                KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", googleReceiptJSON,purchaseFields, googleSignature);
            }
            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
        }, (PlayFabError error) =>
        {
            Debug.Log("Validation failed: " + error.GenerateErrorReport());
            if (APIVerification())
            {
                KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", googleReceiptJSON,purchaseFields);
            }
            // The purchase is confirmed even when validation fails, so the store stops
            // redelivering it, but nothing is granted.
            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
        }, null);
    }

    /// <summary>
    /// Rebuilds the pending set rather than removing entries, because the dictionary is being
    /// enumerated. Only transactions still "PROCESSING" are kept.
    /// </summary>
    void OnReceiptVerificationComplete()
    {
        Dictionary<string, Product> remainingPurchases = new Dictionary<string, Product>();

        var enumerator = mPendingPurchases.Keys.GetEnumerator();
        // Loop through pending transactions checking their status
        while (enumerator.MoveNext())
        {
            string transactionId = (string)enumerator.Current;
            string status = KongregateAPI.GetAPI().Mtx.ReceiptVerificationStatus(transactionId);
            if (status != "PROCESSING")
            {

                Product product = mPendingPurchases[transactionId];
                Dictionary<string, object> receipt = Json.Deserialize(product.receipt) as Dictionary<string, object>;
                Dictionary<string, object> payload = Json.Deserialize(receipt["Payload"] as string) as Dictionary<string, object>;
                string googleReceiptJSON = payload["json"] as string;
                string googleSignature = payload["signature"] as string;

                // Check the receipt verification status
                if (status == "VALID")
                {
                    // Process valid purchases
                    ProductBoughtAfterVerification(product, false);
                    KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", googleReceiptJSON, purchaseFields, googleSignature);
                }
                else if (status == "INVALID")
                {
                    // Process invalid purchases here
                    KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", googleReceiptJSON, purchaseFields);
                }
                // Consume the purchase on the Unity Purchasing service after all verification is complete
                m_StoreController.ConfirmPendingPurchase(product);
            }
            else
            {
                // Still in processing, add it to the pending list
                remainingPurchases[transactionId] = mPendingPurchases[transactionId];
            }

        }
        // Copy remaining transactions to the new dictionary
        mPendingPurchases = remainingPurchases;
    }

    /// <summary>
    /// Turns the full product id into the in-game name. Example: "com.studio.game.gems" becomes
    /// "gems", then the registered in-game name. Grants arriving before GameIsReadyForIAP are
    /// queued.
    /// </summary>
    private static void ProductBoughtAfterVerification(Product purchasedProduct, bool onRecuperate)
    {
        string productID = purchasedProduct.definition.id;
        productID = productID.Substring(productID.LastIndexOf(".") + 1);
        productID = StoreInventory.GetItemIngameName(productID);
        if (gameReady)
        {
            instance.OnBoughtItem(productID);
        }
        else
        {
            delayedIAPAction.Add(() => { instance.OnBoughtItem(productID); });
        }
        // Normal purchases are confirmed by their own callers; only recovered consumables are
        // confirmed here.
        if (onRecuperate && StoreInventory.IsConsumable(productID))
        {
            m_StoreController.ConfirmPendingPurchase(purchasedProduct);
        }
    }

    /// <summary>
    /// Only reports the failure to analytics; nothing is granted or retried.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (!APIVerification())
        {
            return;
        }
        KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", product.transactionID, new Dictionary<string, object>()
        {
            {"fail_reason", failureReason.ToString()},
        });
    }

    /// <summary>
    /// Clears requestingInventory, so a later GetGameInventory call can retry or proceed.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        requestingInventory = false;

        // The PlayFab inventory arrives asynchronously. hasPlayFabUserInventory is usually still
        // false when AddInventoryEntries runs just below.
        if (!hasPlayFabUserInventory)
        {
            try
            {
                PlayFabLogin.Login();
                GetPlayFabUserInventory();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
        // Prices are read only once. A second run would repeat keys, and prices.Add would throw.
        if (!hasGameInventory)
        {
            AddInventoryEntries(StoreInventory.Consumables);
            AddInventoryEntries(StoreInventory.NonConsumables);
            hasGameInventory = true;
        }
        // Runs the stored callback, which is RestorePurchases when that was deferred, once, and
        // then clears it.
        if (OnInitializedCallback != null)
        {
            OnInitializedCallback();
            OnInitializedCallback = null;
        }

    }

    /// <summary>
    /// Clears the request flag so GetGameInventory can start initialization again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        requestingInventory = false;
    }

	/// <summary>
	/// On success, stores the inventory and sets the flag that iapReady and the recovery paths
	/// depend on. On error the flag is reset.
	/// </summary>
	static void GetPlayFabUserInventory()
	{
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (result) => {
			playFabUserInventory = result;
			hasPlayFabUserInventory = true;
		}, (error) => {
			Debug.LogError("Error getting PlayFab User Inventory : " + error.ErrorMessage);
			hasPlayFabUserInventory = false;
		});
	}
    
    /// <summary>
    /// Stores the localized price of each alias the store knows. Aliases the store did not return
    /// are skipped and keep the "??" price.
    /// </summary>
    private void AddInventoryEntries(string[] dic)
    {

        foreach (string item in dic)
        {
            if (m_StoreController.products.WithID(bid + item) != null)
            {
                string tempPriceString = m_StoreController.products.WithID(bid + item).metadata.localizedPriceString;
                prices.Add(item, tempPriceString);
                if (hasPlayFabUserInventory)
                {
                    TryToRecuperateWithShopName(item);
                }
            }
        }
    }

	/// <summary>
	/// Every failure branch reports FAIL with purchaseFields and does not call the purchase
	/// callbacks. Success results arrive later through ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	private static void BuyProductID(string productId)
	{
        productId = bid + productId;
        try
        {
            if (iapInitialized)
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {

                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    if (APIVerification())
                    {
                        KongregateAPI.GetAPI().Analytics.StartPurchase(product.definition.storeSpecificId, 1, purchaseFields);
                    }
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... notify the user that the purchase has failed because the product is not found.
                    if (APIVerification())
                    {
                        KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "product not found or available", purchaseFields);
                    }
                }
            }
            // Otherwise ...
            else
            {
                // ... notify the user that the purchase has failed because Unity IAP is not initialized.
                if (APIVerification())
                {
                    KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "purchasing not initialized", purchaseFields);
                }
            }
        }
        catch (Exception e)
        {
            if (APIVerification())
            {
                KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", e.Message, purchaseFields);
            }
        }
    }

    /// <summary>
    /// Guarded twice: while a request is in flight, repeated calls from EventCallback and
    /// BuySomething do nothing.
    /// </summary>
    private static void GetGameInventory()
    {
        if (iapReady || requestingInventory)
        {
            return;
        }

        InitializePurchasing();
        // Set after the call, so the guard inside InitializePurchasing still lets the first
        // request through.
        requestingInventory = true;
    }


    private static void InitializePurchasing()
    {
        if (iapReady || requestingInventory)
        {
            return;
        }
        instance.InitializePurchasing(StoreInventory.Consumables, StoreInventory.NonConsumables);
    }

    

    /// <summary>
    /// With the API present, grants rely on the item list request. Without it, the product is
    /// looked up by bid plus the name and granted directly.
    /// </summary>
    private void OnKredPurchaseSuccess(string bought)
    {
        // NOTE: Kred does NOT send back a receipt
        // Always fetch your inventory on a successful purchase to ensure the purchased item
        // is in the user's inventory
        if (APIVerification())
        {
            api.Mtx.RequestUserItemList();
        }
        else
        {
            Debug.Log("MIGHT NOT BE THE RIGHT WAY TO DO IT");
            ProductBoughtAfterVerification(m_StoreController.products.WithID(bid + bought), false);
        }
    }

    /// <summary>
    /// Clears the request flag so another inventory request can be made.
    /// </summary>
    private void OnItemPriceRequestFailure(string nothing)
    {
        requestingInventory = false;
    }


    /// <summary>
    /// Maps the alias or in-game name back to the in-game name before granting.
    /// </summary>
    private void OnConsumableUsed(string item)
    {
        OnBoughtItem(StoreInventory.GetItemIngameName(item));
    }

    private void OnFailedToUseConsumable(string item)
    {
        Debug.Log("failed to use " + item);
    }

    private void OnKredPurchaseFailed(string item)
    {
        Debug.Log("failed to buy " + item);
    }

    /// <summary>
    /// Parses "alias:price" at the first colon. Example: "gems:$0.99" stores "$0.99" under "gems".
    /// An alias already priced keeps its first value.
    /// </summary>
    private void ReceiveItemPrice(string item)
    {
        hasGameInventory = true;
        int index = item.IndexOf(':');
        string itemPrice = item.Substring(0, index);

        if (prices.ContainsKey(itemPrice))
        {
            return;
        }
        string itemValue = item.Substring(index + 1);
        prices.Add(itemPrice, itemValue);
    }

    //************************************
    // WEB ONLY
    //************************************

    private static void BuyProductWeb(string toBuy, string toBuyOriginalName)
    {
        bool isConsumable = StoreInventory.IsConsumable(toBuyOriginalName);
        var fields = new Dictionary<string, object>() {
            {"type", toBuy}
        };
        FPI.inst.ShowFocusLost();
        if (!APIVerification())
        {
            return;
        }
        api.Analytics.StartPurchase(toBuy, 1, fields);
    }


#endregion
	#region PUBLIC ANALYTICS COMMANDS

	/// <summary> Stores a pair of context of store and store analytics' type of purchase so as to be overridable </summary>
	/// <param name="context">Name of context of where this transaction was triggered. E.g. level failure</param>
	/// <param name="type">Type of transaction. Free text only</param>
    private static void SetStoreAnalytics(String context, string type)
    {
        // Overwrites the shared purchaseFields. Each later StartPurchase and FinishPurchase
        // reports the most recent context and type.
        purchaseFields["context_of_offer"] = context;
        purchaseFields["type"] = type;
    }

    #endregion

    /// <summary>
    /// One shared dictionary for every purchase. Its values come from the last SetStoreAnalytics
    /// call.
    /// </summary>
    private static Dictionary<string, object> purchaseFields = new Dictionary<string, object>();
        
    #region IRON SOURCE

	/// <summary> Starts the IronSource rewarded video framework by setting up its events </summary>
    private void StartIronSource()
    {
        // Called once from SetupSocial. appKey must already be set by SetupKongSettings.
        IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);

        // Add Rewarded Video Ad Events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedAdOpenedInside;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedAdClosed;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedAdAvailability;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoInitFailEvent;

        // Primes the cached availability and starts the 60-second query cooldown.
        GetRewardedAdsAvailable();
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
    }

    void OnRewardedAdAvailability(bool available)
    {
        _rewardedAdsAvailable = available;
    }

    /// <summary>
    /// The integer overload maps 1 to available and any other value to unavailable.
    /// </summary>
    void OnRewardedAdAvailability(int available)
    {
        OnRewardedAdAvailability(available == 1);
    }

    /// <summary>
    /// Set by the reward event and cleared after either the rewarded or the non-rewarded callback.
    /// It pairs one close with its own reward.
    /// </summary>
    bool rewarded = false;

    /// <summary>
    /// The reward event can arrive after the close event, so a close without a reward is not
    /// treated as final at once.
    /// </summary>
    private void OnRewardedAdClosed()
    {
        if (rewarded)
        {
            OnVideoRewardedInside();
        }
        else {
            //RewardEvent is sometimes sent after AdClosedEvent, so this is here to give it 1 more second for it.
            StartCoroutine(VerifyIfRewardedAfterAdClose());
        }
    }

    /// <summary>
    /// Checks every 0.1 seconds for about one second, roughly ten checks, before deciding the ad
    /// was not rewarded.
    /// </summary>
    IEnumerator VerifyIfRewardedAfterAdClose()
    {
        float time = 1; //Because in some case, RewardedEvent is called 1 sec after AdClosed
        while (time > 0)
        {
            if (rewarded)
            {
                OnVideoRewardedInside();
                yield break;
            }
            time -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        OnVideoClosedNonRewardedInside();
    }

    void OnVideoClosedNonRewardedInside()
    {
        OnVideoClosedNonRewarded();
        rewarded = false;
    }
    void OnVideoRewardedInside()
    {
        OnVideoRewarded();
        rewarded = false;
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        rewarded = true;
    }

    void OnRewardedAdOpenedInside()
    {
        OnRewardedAdOpened();
    }

    void RewardedVideoInitFailEvent(IronSourceError error)
    {
        OnVideoInitFailed(error);
    }

    private static bool rewardedAdAvailableVerifInCooldown = false;

    /// <summary>
    /// Queries IronSource at most once per 60-second cooldown. Between queries it returns the
    /// cached value, which availability events can also update. Demo mode always reports ads
    /// available.
    /// </summary>
    private static bool GetRewardedAdsAvailable()
    {
        if (demoModeOrInEditor)
        {
            return true;
        }
        if (!rewardedAdAvailableVerifInCooldown)
        {
            // The cooldown coroutine runs on instance, so this needs Awake to have run.
            instance.StartCoroutine(FinishCooldownForAdAvailableVerif());
            rewardedAdAvailableVerifInCooldown = true;
            _rewardedAdsAvailable = IronSource.Agent.isRewardedVideoAvailable();
        }
        return _rewardedAdsAvailable;
    }

    /// <summary>
    /// Clears the throttle after 60 seconds so the next read queries IronSource again.
    /// </summary>
    static IEnumerator FinishCooldownForAdAvailableVerif()
    {
        yield return new WaitForSeconds(60);
        rewardedAdAvailableVerifInCooldown = false;
    }

    #endregion
    /// <summary>
    /// Set by GameIsReadyForIAP. Until then verified grants are queued in delayedIAPAction.
    /// </summary>
    private static bool gameReady = false;

    /// <summary>
    /// True while Unity IAP initialization is in flight. It is cleared by OnInitialized,
    /// OnInitializeFailed and OnItemPriceRequestFailure.
    /// </summary>
    private static bool requestingInventory = false;
    /// <summary>
    /// Application identifier plus a dot, set in Awake. It prefixes every alias to form store
    /// product ids.
    /// </summary>
    private static string bid;

    /// <summary>
    /// A single slot: a later assignment replaces an earlier callback that has not run yet.
    /// </summary>
    private static Action OnInitializedCallback;

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Null until GetPlayFabUserInventory succeeds. The recovery paths read its Inventory list.
    /// </summary>
    static GetUserInventoryResult playFabUserInventory = null;
    /// <summary>
    /// Keyed by Google order id. Products wait here until ConfirmPendingPurchase is called for
    /// them.
    /// </summary>
    private static Dictionary<string, Product> mPendingPurchases = new Dictionary<string, Product>();
}
