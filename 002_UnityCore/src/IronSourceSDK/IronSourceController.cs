/*
 * Starts the IronSource SDK for rewarded video once global state is ready, then handles each
 * placement event: if a video is loaded, it may put a video-ad popup at the front of the popup
 * queue.
 */
using UnityEngine;
using System.Linq;
using System;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Service.Placement.Events;
using StoryCore;
using StoryCore.Model;
using UnityCore.Service;
using UnityCore.Service.Blockade;
using UnityCore.Service.Popup.Config;
using UnityCore.Model;
using UnityCore.Service.Popup;
using gs;

namespace IronSourceSDK
{
public class IronSourceController : UnityCoreBehaviour
{
    [SerializeField]
    private string androidAppKey;

    [SerializeField]
    private string
        iOSAppKey;

    private string AppKey {
        get {
            // Only the iPhone player uses the iOS key; every other platform, the editor included,
            // gets the Android key.
            return Application.platform == RuntimePlatform.IPhonePlayer ? iOSAppKey : androidAppKey;
        }
    }

    private void Start()
    {
        WhenGlobalStateIsReady(() => {
            IronSource agent = IronSource.Agent;
            agent.setUserId(GS.Api.GetIdentifier("idfa"));
            agent.init(AppKey, IronSourceAdUnits.REWARDED_VIDEO);
            agent.shouldTrackNetworkState(true);

            // Registered inside the ready callback because the event service comes from global
            // state.
            GlobalState.Get<IEventService>().Persistent.AddEventHandler<PlacementEvent>(
                OnPlacementEvent
            );
        });
	}

    private void OnPlacementEvent(PlacementEvent gameEvent)
    {
        if( IronSource.Agent.isRewardedVideoAvailable() ) {
            // Takes the first placement matching the event type with a positive percentage; null
            // if none matches.
            UnityCoreConfig.PlacementConfig placement = SCGameConfig.Get().videoAds.placements.Where((UnityCoreConfig.PlacementConfig candidate) => {
                return candidate.type == gameEvent.Type && candidate.percentage > 0;
            }).FirstOrDefault();

            // The percentage is a probability: 0.25 shows the popup for about one event in four.
            if( placement != null && UnityEngine.Random.Range(0f, 1f) < placement.percentage ) {
                // open popup video ad
                GlobalState.Get<IPopupService>().EnqueueInFront(new BlockingPopupConfig(BlockadeType.Placements)
                    {
                        Type = StoryCore.Service.Popup.PopupType.VIDEO_AD
                    }
                );
            }
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}

}
