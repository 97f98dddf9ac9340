/*
 * Shows one inbox message and applies its content when accepted. Processors are looked up by
 * message type, and the only one registered handles admin gifts. When the sub-type is Tickets or
 * Gems, it applies the quantity through the reward service, marks the message opened and
 * dispatches a RewardReceivedEvent. Once the message is opened, Accept asks the inbox service to
 * delete it and invokes the viewer's callback after deletion. It then destroys its own game object
 * and returns true.
 */
using System;
using System.Collections.Generic;
using StoryCore.Service.Analytics.Events;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Service.Inbox;
using UnityCore.Service.Reward;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI.Inbox {
  public class InboxMessage : UnityCoreBehaviour {
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private Image profilePic;

    [SerializeField]
    private Button acceptAndSendButton;

    private bool opened;
    private Message message;
    private Action onAccept;

    private readonly Dictionary<string, List<Action>> messageProcessors = new Dictionary<string, List<Action>>();

    public void Initialize(Message incomingMessage, Action acceptCallback) {
      this.onAccept = acceptCallback;
      this.message = incomingMessage;
      messageText.text = message.subject;
      messageProcessors.Add("adminGift", new List<Action> { ProcessAdminGift });
    }

    public void AcceptViaUI() {
      Accept();
    }

    public bool Accept() {
      // A message type with no registered processor makes this dictionary lookup throw. Processors
      // after the one that opens the message are skipped, so its content is applied at most once
      // per Accept.
      messageProcessors[message.type].ForEach(processor => {
        if (!this.opened) {
          processor.Invoke();
        }
      });

      if (this.opened) {
        GlobalState.Get<IInboxService>().DeleteMessage(message.id, deleted => {
          this.onAccept.Invoke();
        });

        Destroy(this.gameObject);
      }

      // False means nothing was applied, so the caller keeps the message listed.
      return this.opened;
    }

    private void ProcessAdminGift() {
      if (this.message.type == "adminGift") {
        if (this.message.data.subType == "Tickets" || this.message.data.subType == "Gems") {
          int amount = (int)this.message.data.quantity;
          GlobalState.Get<IRewardService>().Apply(this.message.data.subType, amount);
          this.opened = true;

          GlobalState.Get<IEventService>().Dispatch(new RewardReceivedEvent {
            ItemID = this.message.data.subType,
            Amount = amount
          });
        }
      }
    }
  }
}
