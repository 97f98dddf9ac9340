/*
 * Opens the popup for a given hub category by putting a CategoryPopupConfig at the front of the
 * popup queue, ahead of anything already waiting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Analytics;
using StoryCore.Enums;
using StoryCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Popup {
    public class LaunchCategory : UnityCoreBehaviour {

        public void Launch(HubCategories category) {
            IPopupService popups = GlobalState.Get<IPopupService>();
            popups.EnqueueInFront(new CategoryPopupConfig() { Category = category });
        }
    }
}
