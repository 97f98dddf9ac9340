/*
 * Shows an idle prompt when the player goes idle during the story. It stays inactive until the
 * first DialogueEvent, then stops listening for dialogue and starts handling PlayerIdleEvent. An
 * idle event activates it only when three things hold: it is not already shown, no popup is
 * showing, and the story is waiting for a tap or has at most one choice. Activation also
 * dispatches an IdlePromptActivateEvent. The next non-idle event hides it again.
 */
using StoryCore.Event;
using StoryCore.Utilities;
using UnityCore;
using UnityCore.Event;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;

namespace StoryCore.Component.UI.Dialogue {
  public class IdlePrompt : UnityCoreBehaviour {
    private bool displaying;
    private global::Ink.Runtime.Story story;

    private bool ShouldDisplay {
      get {
        return !displaying
          && !BehindPopups
          && (StoryCore.Utilities.Ink.WaitingForTap(story) || story.currentChoices.Count <= 1);
      }
    }

    private bool BehindPopups { get { return GlobalState.Get<IPopupService>().Showing; } }

    private void Start() {
      WhenGlobalStateIsReady(() => {
        AddEventListeners();
        this.gameObject.SetActive(false);
      });
    }

    private void AddEventListeners() {
      IEventService service = GlobalState.Get<IEventService>();
      service.AddEventHandler<InkStoryInitializedEvent>(OnInkStoryInitialized);
      service.AddEventHandler<Event.Stage.Actor.DialogueEvent>(OnDialogueEvent);
    }

    private void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) {
      story = gameEvent.Story;
    }

    private void OnDialogueEvent(Event.Stage.Actor.DialogueEvent gameEvent) {
      IEventService service = GlobalState.Get<IEventService>();
      // Swapping handlers on the first dialogue means idle events from before any dialogue are
      // never handled.
      service.RemoveEventHandler<Event.Stage.Actor.DialogueEvent>(OnDialogueEvent);
      service.AddEventHandler<PlayerIdleEvent>(OnPlayerIdle);
    }

    private void OnPlayerIdle(PlayerIdleEvent gameEvent) {
      if (gameEvent.idle && ShouldDisplay) {
        Activate();
      } else if (!gameEvent.idle && displaying) {
        Deactivate();
      }
    }

    private void Activate() {
      displaying = true;
      this.gameObject.SetActive(true);

      GlobalState.Get<IEventService>().Dispatch(new IdlePromptActivateEvent());
    }

    private void Deactivate() {
      this.gameObject.SetActive(false);
      displaying = false;
    }
  }
}
