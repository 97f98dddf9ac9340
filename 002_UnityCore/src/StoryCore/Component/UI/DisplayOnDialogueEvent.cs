/*
 * Keeps its game object hidden until the first DialogueEvent. It then shows the object, stops
 * listening and removes this component, so it acts only once.
 */
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Service.Event;
using UnityEngine;

namespace StoryCore.Component.UI {
  public class DisplayOnDialogueEvent : UnityCoreBehaviour {
    private void Start() {
      WhenGlobalStateIsReady(() => {
        GlobalState.Get<IEventService>().AddEventHandler<DialogueEvent>(OnDialogueEvent);
        this.gameObject.SetActive(false);
      });
    }

    private void OnDialogueEvent() {
      GlobalState.Get<IEventService>().RemoveEventHandler<DialogueEvent>(OnDialogueEvent);
      this.gameObject.SetActive(true);
      Destroy(this);
    }
  }
}
