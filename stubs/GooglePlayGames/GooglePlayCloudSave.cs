// Stand-in for the Google Play Games saved-games cloud save (GooglePlayCloudSave): keeps each
// save it is handed under its name, for a player signed in to Play Games with saved games
// enabled, and answers a load through OnLoadedFromCloud on the next frame.
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

public static class GooglePlayCloudSave
{
    /// <summary>The game's progress, kept with each save so a lower one never replaces a higher.</summary>
    public static Func<long> GetProgress;
    public static Action<string> OnLoadedFromCloud;

    static readonly Dictionary<string, KeyValuePair<long, string>> cloud = new Dictionary<string, KeyValuePair<long, string>>();

    static bool available
    {
        get
        {
            var platform = PlayGamesPlatform.Instance;
            return platform != null && platform.configuration.savedGames && platform.localUser.authenticated;
        }
    }

    /// <summary>Without force, a save of lower progress than the one in the cloud is not kept.</summary>
    public static void SaveToCloud(string saveName, string data, bool force)
    {
        if (!available || saveName == null) return;
        long progress = GetProgress != null ? GetProgress() : 0;
        if (!force && cloud.TryGetValue(saveName, out var kept) && kept.Key > progress) return;
        cloud[saveName] = new KeyValuePair<long, string>(progress, data);
    }

    public static void LoadFromCloud(string saveName)
    {
        if (!available || saveName == null || !cloud.TryGetValue(saveName, out var kept)) return;
        Answers.NextFrame(() => OnLoadedFromCloud?.Invoke(kept.Value));
    }
}
