// Stand-in for the Kongregate SDK (KongregateAPI): ready once initialised, no player signed in
// (an empty username), no notifications. It keeps the settings, analytics events (with the
// common properties the game's callback adds), purchase reports and stats it is handed, and
// answers an item list request through the event listener on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KongregateAPI
{
    static KongregateAPI instance;

    public static KongregateAPI Initialize(long gameId, string apiKey)
    {
        return instance = new KongregateAPI { gameId = gameId, apiKey = apiKey };
    }

    public static KongregateAPI GetAPI() { return instance; }

    long gameId;
    string apiKey;
    bool paused;
    Action<string, string> listener;

    public AnalyticsApi Analytics { get; } = new AnalyticsApi();
    public StatsApi Stats { get; } = new StatsApi();
    public MtxApi Mtx { get; }
    public MobileApi Mobile { get; } = new MobileApi();
    public ServicesApi Services { get; } = new ServicesApi();

    KongregateAPI() { Mtx = new MtxApi(this); }

    public bool IsReady() { return true; }
    public void OnPause() { paused = true; }
    public void OnResume() { paused = false; }

    /// <summary>The listener gets each event the SDK sends, by name with its JSON.</summary>
    public void SetEventBundleListener(GameObject listenerObject, Action<string, string> listener) { this.listener = listener; }

    public static class Settings
    {
        public static bool Debug { get; set; }
        public static string AdjustEnvironment { get; set; }
        public static string AdjustAppToken { get; set; }
        public static Dictionary<string, object> AdjustEventTokenMap { get; set; }
        public static string DeltaEnvironmentKey { get; set; }
        public static string DeltaCollectUrl { get; set; }
        public static string DeltaEngageUrl { get; set; }
        public static string KongAnalyticsId { get; set; }
        public static string KongAnalyticsKey { get; set; }
    }

    public class AnalyticsApi
    {
        /// <summary>Every event sent, by name with its fields, in order: AddEvent's, StartPurchase's and FinishPurchase's.</summary>
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        Func<Dictionary<string, object>> commonProps;

        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { commonProps = callback; }

        /// <summary>The common properties come first and the event's own fields override them.</summary>
        public void AddEvent(string eventName, Dictionary<string, object> fields)
        {
            var sent = commonProps != null ? new Dictionary<string, object>(commonProps()) : new Dictionary<string, object>();
            if (fields != null) foreach (var f in fields) sent[f.Key] = f.Value;
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, sent));
        }

        public void StartPurchase(string productId, int quantity, Dictionary<string, object> gameFields)
        {
            AddEvent("StartPurchase", new Dictionary<string, object>(gameFields) { ["product_id"] = productId, ["quantity"] = quantity });
        }

        public void FinishPurchase(string resultCode, string transactionId, Dictionary<string, object> gameFields, string dataSignature = null)
        {
            AddEvent("FinishPurchase", new Dictionary<string, object>(gameFields) { ["result"] = resultCode, ["transaction_id"] = transactionId, ["data_signature"] = dataSignature });
        }
    }

    public class StatsApi
    {
        /// <summary>Every stat submitted, by name with its value, in order.</summary>
        public readonly List<KeyValuePair<string, long>> submitted = new List<KeyValuePair<string, long>>();

        public void Submit(string statName, long value) { submitted.Add(new KeyValuePair<string, long>(statName, value)); }
    }

    public class MtxApi
    {
        readonly KongregateAPI api;

        internal MtxApi(KongregateAPI api) { this.api = api; }

        /// <summary>The stand-in has no verification service, so no transaction is found valid.</summary>
        public string ReceiptVerificationStatus(string transactionId) { return "INVALID"; }

        /// <summary>The player owns no Kongregate items; the answer is the inventory event.</summary>
        public void RequestUserItemList()
        {
            Answers.NextFrame(() => api.listener?.Invoke("KONG_API_EVENT_USER_INVENTORY", "{}"));
        }
    }

    public class MobileApi
    {
        bool nativeRendering = true;

        public void ButtonSetNativeRendering(bool enabled) { nativeRendering = enabled; }
    }

    public class ServicesApi
    {
        string username = "";
        int notificationCount;

        public string GetUsername() { return username; }
        public int GetNotificationCount() { return notificationCount; }
    }
}
