/*
 * Lists up to maxMessages inbox messages as prefab instances keyed by message ID, and shows how
 * many are held against that limit. AcceptAll asks each listed message to accept itself. It drops
 * entries that were accepted or whose object is already gone. Each accepted message refreshes the
 * count display after the inbox service deletes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityCore;
using UnityCore.Service.Inbox;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI.Inbox {
  public class InboxViewer : UnityCoreBehaviour {
    [SerializeField]
    private int maxMessages;

    [SerializeField]
    private Text maxMessageDisplayText;

    [SerializeField]
    private GameObject inboxMessagePrefab;

    [SerializeField]
    private Transform inboxMessageParentTransform;

    private Dictionary<string, InboxMessage> messages = new Dictionary<string, InboxMessage>();

    public void Start() {
      foreach (KeyValuePair<string, Message> pair in GlobalState.Get<IInboxService>().Messages.Take(this.maxMessages)) {
        messages.Add(pair.Key, CreateInboxMessage(pair.Value));
      }

      UpdateMessageCountDisplay();
    }

    public void AcceptAll() {
      List<string> idsToRemove = new List<string>();

      foreach (KeyValuePair<string, InboxMessage> pair in messages) {
        // A destroyed Unity object compares equal to null, so entries for messages already
        // accepted through their own button are cleaned up here.
        if (pair.Value == null || pair.Value.Accept()) {
          idsToRemove.Add(pair.Key);
        }
      }

      // Removal happens after the loop because changing a Dictionary while enumerating it throws.
      idsToRemove.ForEach(messageID => { messages.Remove(messageID); });
    }

    private InboxMessage CreateInboxMessage(Message message) {
      GameObject messageObject = Instantiate(this.inboxMessagePrefab, inboxMessageParentTransform, false);
      InboxMessage inboxMessage = messageObject.GetComponent<InboxMessage>();
      inboxMessage.Initialize(message, UpdateMessageCountDisplay);

      return inboxMessage;
    }

    private void UpdateMessageCountDisplay() {
      // With maxMessages 10 and 14 messages in the inbox, the text reads 10 / 10.
      int messageCount = Mathf.Min(this.maxMessages, GlobalState.Get<IInboxService>().Messages.Count);
      maxMessageDisplayText.text = string.Format("{0} / {1}", messageCount, this.maxMessages);
    }
  }
}
