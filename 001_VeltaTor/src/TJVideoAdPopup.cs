/*
 * Rewarded video popup that shows an IronSource rewarded video and completes through Affirmative
 * when the video closes, grants a reward or fails to show. Listeners are attached before the show
 * call so no callback is missed, and RemoveEventListeners is set as the popup's only affirmative
 * action so the static IronSource events are detached when that action runs.
 */
using System;
using System.Collections.Generic;
using gs.log;
using StoryCore.Component.UI.Popup;
using UnityCore;
using UnityCore.Service.Popup.Config;

public class TJVideoAdPopup : VideoAdPopup
{
    private Logger logger;
    
    protected override void DisplayVideoAd()
    {
        AddEventListeners();
        // The logger is assigned before the video is shown because every handler logs through it.
        logger = UnityCore.GlobalState.GetLogger(GetType());
        // Replacing the list drops any affirmative actions configured earlier.
        Config.affirmativeActions = new List<Action>();
        Config.affirmativeActions.Add(RemoveEventListeners);
        IronSource.Agent.showRewardedVideo();
    }
    
    private void AddEventListeners()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent += OnVideoOpened;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoClosed;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdStartedEvent += OnVideoStarted;
        IronSourceEvents.onRewardedVideoAdEndedEvent += OnVideoEnded;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewarded;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnVideoShowFailed;
    }

    /// <summary>
    /// Removes each handler added in AddEventListeners; because the IronSource events are static,
    /// handlers left attached would keep this popup referenced and reacting to later videos.
    /// </summary>
    private void RemoveEventListeners()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= OnVideoOpened;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnVideoClosed;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdStartedEvent -= OnVideoStarted;
        IronSourceEvents.onRewardedVideoAdEndedEvent -= OnVideoEnded;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewarded;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnVideoShowFailed;
    }

    void OnVideoOpened()
    {
        logger.Debug("IronSource: OnVideoOpened.");
    }

    /// <summary>
    /// A close, a reward or a show failure each call Affirmative, so the popup finishes whether or
    /// not the video played.
    /// </summary>
    void OnVideoClosed()
    {
        logger.Debug("IronSource: OnVideoClosed.");
        Affirmative();
    }

    void OnRewarded(IronSourcePlacement placement)
    {
        logger.Debug("IronSource: OnRewarded. {0}: {1}: {2}", placement.getPlacementName(), placement.getRewardName(), placement.getRewardAmount());
        Affirmative();
    }

    void OnVideoShowFailed(IronSourceError error)
    {
        logger.Debug("IronSource: OnVideoInitializeFailed. {0}: {1}", error.getCode(), error.getDescription());
        Affirmative();
    }

    void OnVideoAvailabilityChanged(bool available)
    {
        logger.Debug("IronSource: OnVideoAvailabilityChanged. {0}.", available);
    }

    void OnVideoStarted()
    {
        logger.Debug("IronSource: OnVideoStarted.");
    }

    void OnVideoEnded()
    {
        logger.Debug("IronSource: OnVideoEnded.");
    }
}
