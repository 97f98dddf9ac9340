/*
 * Fetches inbox messages, then puts an inbox popup at the front of the popup queue. The
 * empty-inbox type is chosen when the service's message collection is empty after the fetch.
 */
using StoryCore.Component.Ink;
using UnityCore;
using UnityCore.Service.Inbox;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Inbox {
  public class InboxButton : UnityCoreBehaviour {
    public void ShowInbox() {
      IInboxService inbox = GlobalState.Instance.Services.Get<IInboxService>();

      inbox.GetMessages(delegate(System.Collections.Generic.List<object> messagesAsObjects) {
        IPopupService popups = GlobalState.Get<IPopupService>();
        PopupConfig popupConfig = new PopupConfig();
        popupConfig.title = "INBOX";
        // The count is read from inbox.Messages, not from the list passed to this callback.
        popupConfig.Type = inbox.Messages.Count > 0 ? Service.Popup.PopupType.INBOX : Service.Popup.PopupType.EMPTY_INBOX;
        popups.EnqueueInFront(popupConfig);
      });
    }
  }
}
