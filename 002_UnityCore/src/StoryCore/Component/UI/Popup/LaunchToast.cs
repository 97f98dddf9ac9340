/*
 * Queues a high-priority generic toast with the given text at the front of the popup queue; the
 * text is passed through unchanged.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Popup {
    public class LaunchToast : UnityCoreBehaviour {

        public void Launch(string text) {
            IPopupService popups = GlobalState.Get<IPopupService>();
            GenericToastConfig config = new GenericToastConfig() {
                Type = PopupType.GENERIC_TOAST,
                mainText = text,
                Priority = PopupPriority.High
            };
			popups.EnqueueInFront(config);
        }

        
    }
}
