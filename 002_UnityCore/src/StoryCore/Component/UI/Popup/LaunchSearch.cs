/*
 * Puts a bare config of the SEARCH popup type at the front of the popup queue. Launch takes no
 * arguments, so a button can call it.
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
    public class LaunchSearch : UnityCoreBehaviour {

        public void Launch() {
            IPopupService popups = GlobalState.Get<IPopupService>();
            popups.EnqueueInFront(new PopupConfig() { Type = StoryCore.Service.Popup.PopupType.SEARCH });
        }
    }
}
