// Stand-in for the IronSource ads SDK (ironSource mediation, Unity plugin): the agent that is initialised with
// an app key and shows rewarded videos, the static IronSourceEvents that the game subscribes to, and the
// IronSourcePlacement / IronSourceError objects those events carry. There is no ad network here: a requested
// rewarded video "plays" for IronSource.RewardedVideoSeconds of real time; its events (opened, started, ended,
// rewarded, closed) fire on the Unity main loop in later frames, never inside the call and never on another
// thread. A video requested before init, while another is playing, or while no ad is available fails through
// onRewardedVideoAdShowFailedEvent, in a later frame too.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

/// <summary>The placement a rewarded video was shown for, with the reward it grants.</summary>
public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName() { return placementName; }
    public string getRewardName() { return rewardName; }
    public int getRewardAmount() { return rewardAmount; }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}

/// <summary>An IronSource error: code and description.</summary>
public class IronSourceError
{
    public const int ERROR_CODE_NO_ADS_TO_SHOW = 509;
    public const int ERROR_CODE_NOT_INITIALISED = 508;
    public const int ERROR_CODE_SHOW_IN_PROGRESS = 526;

    private readonly int code;
    private readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

/// <summary>The rewarded-video events of the SDK, raised on the main loop.</summary>
public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RaiseOpened() { Action h = onRewardedVideoAdOpenedEvent; if (h != null) h(); }
    internal static void RaiseClosed() { Action h = onRewardedVideoAdClosedEvent; if (h != null) h(); }
    internal static void RaiseStarted() { Action h = onRewardedVideoAdStartedEvent; if (h != null) h(); }
    internal static void RaiseEnded() { Action h = onRewardedVideoAdEndedEvent; if (h != null) h(); }
    internal static void RaiseAvailability(bool available) { Action<bool> h = onRewardedVideoAvailabilityChangedEvent; if (h != null) h(available); }
    internal static void RaiseRewarded(IronSourcePlacement placement) { Action<IronSourcePlacement> h = onRewardedVideoAdRewardedEvent; if (h != null) h(placement); }
    internal static void RaiseShowFailed(IronSourceError error) { Action<IronSourceError> h = onRewardedVideoAdShowFailedEvent; if (h != null) h(error); }
}

/// <summary>The SDK agent: <c>IronSource.Agent.init(appKey, adUnits)</c>, <c>showRewardedVideo(placementName)</c>...</summary>
public class IronSource
{
    public const string DEFAULT_PLACEMENT = "DefaultRewardedVideo";

    /// <summary>How long (real seconds) a rewarded video plays before its reward event fires.</summary>
    public static float RewardedVideoSeconds = 0.5f;

    /// <summary>Test switch: whether the ad network has a rewarded video to show (true by default).
    /// Set false to make the next requests fail with "no ads to show".</summary>
    public static bool TestRewardedVideoAvailable = true;

    private static readonly IronSource agent = new IronSource();
    public static IronSource Agent { get { return agent; } }

    private readonly object gate = new object();
    private readonly HashSet<Timer> timers = new HashSet<Timer>();
    private readonly HashSet<string> adUnits = new HashSet<string>();
    private bool initialised;
    private bool showing;

    public void init(string appKey, params string[] adUnits)
    {
        bool first = !initialised;
        if (adUnits != null)
        {
            foreach (string unit in adUnits)
                this.adUnits.Add(unit);
        }
        initialised = true;
        Debug.Log("[IronSource] init, app key '" + appKey + "', ad units: " + string.Join(",", this.adUnits));
        if (first && this.adUnits.Contains(IronSourceAdUnits.REWARDED_VIDEO))
        {
            // The first video is "loaded" a moment after init, as the SDK reports availability.
            After(0f, () => IronSourceEvents.RaiseAvailability(isRewardedVideoAvailable()));
        }
    }

    public void setUserId(string id) { }
    public void onApplicationPause(bool isPaused) { Debug.Log("[IronSource] application " + (isPaused ? "paused" : "resumed")); }

    public bool isRewardedVideoAvailable()
    {
        return initialised && adUnits.Contains(IronSourceAdUnits.REWARDED_VIDEO) && TestRewardedVideoAvailable && !showing;
    }

    public IronSourcePlacement getPlacementInfo(string placementName)
    {
        return new IronSourcePlacement(string.IsNullOrEmpty(placementName) ? DEFAULT_PLACEMENT : placementName, "Virtual Item", 1);
    }

    public void showRewardedVideo(string placementName)
    {
        IronSourcePlacement placement = getPlacementInfo(placementName);
        IronSourceError error = null;
        if (!initialised || !adUnits.Contains(IronSourceAdUnits.REWARDED_VIDEO))
            error = new IronSourceError(IronSourceError.ERROR_CODE_NOT_INITIALISED, "Rewarded Video - init was not called for this ad unit");
        else if (showing)
            error = new IronSourceError(IronSourceError.ERROR_CODE_SHOW_IN_PROGRESS, "Rewarded Video - a video is already showing");
        else if (!TestRewardedVideoAvailable)
            error = new IronSourceError(IronSourceError.ERROR_CODE_NO_ADS_TO_SHOW, "Rewarded Video - Show Fail - No ads to show");

        if (error != null)
        {
            Debug.Log("[IronSource] rewarded video '" + placement.getPlacementName() + "' can't show: " + error);
            After(0f, () => IronSourceEvents.RaiseShowFailed(error));
            return;
        }

        showing = true;
        Debug.Log("[IronSource] rewarded video '" + placement.getPlacementName() + "' playing");
        After(0f, () =>
        {
            IronSourceEvents.RaiseAvailability(false);
            IronSourceEvents.RaiseOpened();
            IronSourceEvents.RaiseStarted();
        });
        After(RewardedVideoSeconds, () =>
        {
            showing = false;
            Debug.Log("[IronSource] rewarded video '" + placement.getPlacementName() + "' watched, reward " + placement.getRewardAmount() + " " + placement.getRewardName());
            IronSourceEvents.RaiseEnded();
            IronSourceEvents.RaiseRewarded(placement);
            IronSourceEvents.RaiseClosed();
            IronSourceEvents.RaiseAvailability(isRewardedVideoAvailable());
        });
    }

    // Runs the action on the main loop after the given real time: a timer waits, then the action is posted
    // to the engine, which runs it during a later frame.
    private void After(float seconds, Action action)
    {
        if (seconds <= 0f)
        {
            Engine.Post(action);
            return;
        }
        Timer timer = null;
        timer = new Timer(_ =>
        {
            lock (gate) { timers.Remove(timer); }
            timer.Dispose();
            Engine.Post(action);
        }, null, Timeout.Infinite, Timeout.Infinite);
        lock (gate) { timers.Add(timer); }
        timer.Change((int)Math.Ceiling(seconds * 1000f), Timeout.Infinite);
    }
}
