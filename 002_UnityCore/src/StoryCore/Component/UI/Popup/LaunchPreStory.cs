/*
 * Chooses which popup to show when a story is opened. Launch pings the connection service, and the
 * choice runs in the callback. It shows an offline notice, a to-be-continued notice for a complete
 * story, or the pre-story popup. The story comes from the serialized field or from SetStory, which
 * is ignored when forceUseSerializedStory is set.
 */
using System.Collections.Generic;
using UnityEngine;
using StoryCore.State;
using StoryCore.Service.Popup.Config;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Scene;
using UnityCore;
using StoryCore.Model;
using UnityCore.Service.Blockade;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Connection;

namespace StoryCore.Component.UI.Popup {

    /// <summary>
    /// Pops up the Pre Story panel for the story.
    /// Shows an offline notice if the story can't be opened offline, and an end notice if the story is complete.
    /// </summary>
    public class LaunchPreStory : UnityCoreBehaviour {

        [SerializeField]
        private Story story;
        [SerializeField]
        private bool forceUseSerializedStory;

        public void Launch() {
            // With no story set, nothing is pinged and no popup appears.
            if (story != null) {
				GlobalState.Get<IConnectionService>().Ping(ConditionallyEnqueue);
            } 
        }

        public void SetStory(Story story) {
            if (!forceUseSerializedStory) {
                this.story = story;
            }
        }

        private void ConditionallyEnqueue(bool connected) {
            PopupConfig popupToDisplay;
            // Offline blocks only when all three hold. An unconnected subscriber still gets
            // through, and so does an unconnected user whose story is in progress.
            bool isOffline = !connected
                && !SCUser.Get().subscribed
                && !story.InProgress;
            // Completion is checked only when not blocked as offline, so the offline notice takes
            // precedence over the end notice.
            bool isComplete = !isOffline && story.Complete;
            if (isOffline) {
                popupToDisplay = new GenericPopupConfig() {
                    title = "Offline",
                    mainText = "You are offline and cannot access content you haven't started already. Please check your connection."
                };
            } else if (isComplete) {
                popupToDisplay = new GenericPopupConfig() {
                    title = "To Be Continued...",
                    mainText = "You've reached the end (for now). Check back later for more chapters!"
                };
            } else {
                // Queued with high priority; closing it resets the scene service.
                popupToDisplay = new PreStoryPopupConfig() {
                    Story = story,
                    closeActions = new List<System.Action>() { GlobalState.Get<ISceneService>().Reset },
                    Priority = PopupPriority.High
                };
            }
            GlobalState.Get<IPopupService>().EnqueueInFront(popupToDisplay);
        }

    }
}
