// Stand-in for the IronSource ads SDK: no ad network is reached, so a rewarded video is never
// available; showing one fails through onRewardedVideoAdShowFailedEvent on the next frame.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    string appKey;
    bool trackNetworkState, paused;

    /// <summary>
    /// The ad units are ignored and no SDK starts in this stub; the SDK itself initialises the
    /// listed ad units under the app key.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        this.appKey = appKey;
        Answers.NextFrame(() => IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false));
    }

    public bool isRewardedVideoAvailable() { return false; }

    public void showRewardedVideo(string placementName)
    {
        var error = Application.internetReachability == NetworkReachability.NotReachable
            ? new IronSourceError(520, "Show Fail - No internet connection")
            : new IronSourceError(509, "Show Fail - No ads to show");
        Answers.NextFrame(() => IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(error));
    }

    public void shouldTrackNetworkState(bool track) { trackNetworkState = track; }
    /// <summary>
    /// This stub only records the state; the SDK uses the call to learn of the app's pause and
    /// resume.
    /// </summary>
    public void onApplicationPause(bool isPaused) { paused = isPaused; }

    public void validateIntegration()
    {
        Debug.Log("IronSource: app key " + appKey + ", no ad network integrated");
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getErrorCode() { return code; }
    public override string ToString() { return code + " : " + description; }
}
