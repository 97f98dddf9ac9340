/*
 * Owns a fixed pool of five ChoiceButton instances built from a prefab and shows them when the
 * story reaches a choice. The Ink external function BroadcastChoicePresented stores the current
 * choice group ID, and the next ChoiceReachedEvent passes it to each populated button. Choices
 * beyond the fifth are not shown. After populating, a ChoicePopulatedEvent is dispatched at end of
 * frame. Any ChoiceSelectedEvent hides the whole container, while each button resets itself
 * separately.
 */
using System.Collections.Generic;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Event;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;

namespace StoryCore.Component.UI.Choices {
  public class ChoicesUpdater : UnityCoreBehaviour, IInkbound {
    private const int MAXIMUM_CHOICES = 5;

    [SerializeField]
    private GameObject choiceButtonPrefab;

    private int choiceGroupID;
    private List<ChoiceButton> choiceButtons = new List<ChoiceButton>();

    public void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) {
      gameEvent.FunctionHandler.RegisterExternalFunctions(this);
    }

    private void Start() {
      // Hiding is deferred to end of frame, after the buttons exist and all three handlers are
      // registered.
      WhenGlobalStateIsReady(() => {
        CreateChoiceButtons();

        IEventService eventService = GlobalState.Get<IEventService>();
        eventService.AddEventHandler<ChoiceReachedEvent>(OnChoiceReached);
        eventService.AddEventHandler<ChoiceSelectedEvent>(OnChoiceSelected);
        eventService.AddEventHandler<InkStoryInitializedEvent>(OnInkStoryInitialized);

        Frame.AtEndOfFrame(() => { gameObject.SetActive(false); });
      });
    }

    private void CreateChoiceButtons() {
      for (int index = 0; index < MAXIMUM_CHOICES; index++) {
        GameObject choiceGameObject = Instantiate(this.choiceButtonPrefab, transform, false);
        ChoiceButton button = choiceGameObject.GetComponent<ChoiceButton>();
        button.Index = index;
        choiceButtons.Add(button);
      }
    }

    private void OnChoiceReached(ChoiceReachedEvent gameEvent) {
      // A choice reached while a loading blockade is active is ignored, and the panel stays as it
      // is.
      if (!Blockade.IsBlocked(BlockadeType.Loading)) {
        gameObject.SetActive(true);
        List<Choice> choices = gameEvent.Choices;

        // Only buttons up to the choice count are populated, and the rest stay hidden from their
        // last reset. With 7 choices, indices 0 to 4 are shown and 5 and 6 are dropped.
        for (int index = 0, count = choices.Count; index < count && index < MAXIMUM_CHOICES; index++) {
          choiceButtons[index].Populate(choiceGroupID, choices[index]);
        }

        Frame.AtEndOfFrame(() => {
          GlobalState.Get<IEventService>().Dispatch(new ChoicePopulatedEvent(this));
        });
      }
    }

    private void OnChoiceSelected() {
      gameObject.SetActive(false);
    }

    [Ink.InkExternalFunction("BroadcastChoicePresented")]
    private void BroadcastChoicePresented(int choiceGroupID) {
      this.choiceGroupID = choiceGroupID;
    }
  }
}
