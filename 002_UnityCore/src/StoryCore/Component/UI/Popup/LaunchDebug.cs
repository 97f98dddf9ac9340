/*
 * Puts a bare config of the DEBUG popup type at the front of the popup queue, setting no other
 * field. Launch is public and parameterless, so a button can call it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Popup {
    /// <summary>
    /// Launch the debug panel
    /// </summary>
    public class LaunchDebug : UnityCoreBehaviour {

        public void Launch() {
            IPopupService popups = GlobalState.Get<IPopupService>();
            PopupConfig config = new PopupConfig() { Type = StoryCore.Service.Popup.PopupType.DEBUG };
            popups.EnqueueInFront(config);
        }
    }
}
