/*
 * Base for components that show dialogue bubbles. Start builds the fixed map from Ink tag names
 * (speech, thought, narration) to bubble types and lets the subclass fill its bubble prefab map.
 * It registers event handlers once global state is ready. When the Ink story is initialized, its
 * function handler registers this object's Ink external functions, which hide all dialogue or turn
 * actor color and avatar changes into dispatched events. Subclasses decide how dialogue is hidden
 * and how input during a blockade is handled. Dialogue is also hidden when a stage fade-out
 * completes.
 */
using System.Collections.Generic;
using StoryCore.Component.Ink;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;

namespace StoryCore.Component.UI.Dialogue {
  public abstract class DialogueHandler : UnityCoreBehaviour, IInkbound {
    public Dictionary<string, DialogueBubbleType> BubbleTypesByTag { get; private set; }
    protected Dictionary<DialogueBubbleType, GameObject> BubblePrefabs { get; set; }

    public void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) {
      gameEvent.FunctionHandler.RegisterExternalFunctions(this);
    }

    protected abstract void HideAllDialogue();
    protected abstract void InitializeBubblePrefabsMap();
    protected abstract void OnInputWhileBlocked(InputWhileBlockedEvent gameEvent);

    /// <summary>
    /// An override should call this base so the three shared handlers stay registered.
    /// </summary>
    protected virtual void AddEventListeners() {
      IEventService service = GlobalState.Get<IEventService>();
      service.AddEventHandler<InputWhileBlockedEvent>(OnInputWhileBlocked);
      service.AddEventHandler<StageFadeCompleteEvent>(OnStageFadeComplete);
      service.AddEventHandler<InkStoryInitializedEvent>(OnInkStoryInitialized);
    }

    [Ink.InkExternalFunction("HideAllDialogue")]
    protected void OnHideDialogueRequest() {
      HideAllDialogue();
    }

    [Ink.InkExternalFunction("SetActorBubbleColor")]
    protected void SetActorBubbleColor(string actorName, float red, float green, float blue, float alpha) {
      // Components arrive from Ink as floats and go straight into Color, so scripts use Unity's 0
      // to 1 range; for example, (1, 0, 0, 1) is opaque red.
      Color color = new Color(red, green, blue, alpha);
      GlobalState.Get<IEventService>().Dispatch(new BubbleColorChangeEvent(actorName, color));
    }

    [Ink.InkExternalFunction("SetActorTextColor")]
    protected void SetActorTextColor(string actorName, float red, float green, float blue, float alpha) {
      Color color = new Color(red, green, blue, alpha);
      GlobalState.Get<IEventService>().Dispatch(new TextColorChangeEvent(actorName, color));
    }

    [Ink.InkExternalFunction("SetActorAvatar")]
    protected void SetActorAvatar(string actorName, string assetName) {
      GlobalState.Get<IEventService>().Dispatch(new AvatarChangeEvent(actorName, assetName));
    }

    protected virtual void Start() {
      InitializeBubbleTypesMap();
      InitializeBubblePrefabsMap();

      WhenGlobalStateIsReady(() => { AddEventListeners(); });
    }

    private void InitializeBubbleTypesMap() {
      Dictionary<string, DialogueBubbleType> bubbleTypesByTag = new Dictionary<string, DialogueBubbleType>();
      bubbleTypesByTag.Add("speech", DialogueBubbleType.Speech);
      bubbleTypesByTag.Add("thought", DialogueBubbleType.Thought);
      bubbleTypesByTag.Add("narration", DialogueBubbleType.Narration);
      this.BubbleTypesByTag = bubbleTypesByTag;
    }

    private void OnStageFadeComplete(StageFadeCompleteEvent gameEvent) {
      // Only a completed fade-out hides dialogue; a completed fade-in leaves it untouched.
      if (!gameEvent.FadeIn) {
        HideAllDialogue();
      }
    }
  }
}
