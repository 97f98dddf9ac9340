/*
 * Shows the top HUD while a choice set with a premium option is on screen, and while any popup
 * whose type is listed in displayWithPopups is open. It starts hidden and hides again when a
 * choice is selected. A premium choice is recognised by a '~' in its text, the same marker the
 * choice buttons split on.
 */
using System.Linq;
using StoryCore.Event;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Service.Popup.Events;
using UnityEngine;

namespace StoryCore.Component.UI {
  public class DisplayTopHUD : UnityCoreBehaviour {
    [SerializeField]
    private int[] displayWithPopups;

    private void Start() {
      WhenGlobalStateIsReady(() => {
        AddEventListeners();
        this.gameObject.SetActive(false);
      });
    }

    private void AddEventListeners() {
      IEventService service = GlobalState.Get<IEventService>();
      service.AddEventHandler<ChoiceReachedEvent>(OnChoiceReached);
      service.AddEventHandler<ChoiceSelectedEvent>(OnChoiceSelected);
      service.AddEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
      service.AddEventHandler<PopupClosedEvent>(OnPopupClosed);
    }

    private void OnChoiceReached(ChoiceReachedEvent gameEvent) {
      bool hasPremiumChoice = gameEvent.Choices.Any(choice => choice.text.Contains('~'));
      this.gameObject.SetActive(hasPremiumChoice);
    }

    private void OnChoiceSelected() {
      this.gameObject.SetActive(false);
    }

    private void OnPopupDisplayed(PopupDisplayedEvent gameEvent) {
      // Opening a listed popup shows the HUD even with no premium choice. Closing it hides the HUD
      // even if a premium choice set is still showing.
      if (displayWithPopups.Contains(gameEvent.PopupConfig.Type)) {
        this.gameObject.SetActive(true);
      }
    }

    private void OnPopupClosed(PopupClosedEvent gameEvent) {
      if (displayWithPopups.Contains(gameEvent.PopupConfig.Type)) {
        this.gameObject.SetActive(false);
      }
    }
  }
}
