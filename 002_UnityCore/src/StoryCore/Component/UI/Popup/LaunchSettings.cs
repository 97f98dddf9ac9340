/*
 * Opens the settings popup at the front of the queue. Its title and three display strings are
 * built when Launch runs: the app version and the ClientId and SocialId values from gs.GS.Api,
 * each prefixed by its label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Enums;
using StoryCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Popup {
    public class LaunchSettings : UnityCoreBehaviour {

        public void Launch() {
            IPopupService popups = GlobalState.Get<IPopupService>();
            SettingsPopupConfig config = new SettingsPopupConfig() {
                Type = PopupType.SETTINGS,
                title = "Settings Hub",
                appVersion = string.Format("App Version: v{0}", Application.version),
                userID = string.Format("User ID: {0}", gs.GS.Api.ClientId),
                socialID = string.Format("Social ID: {0}", gs.GS.Api.SocialId)
            };
            popups.EnqueueInFront(config);
        }
    }
}
