/*
 * Base class for actors in an Ink scene. Initialize names the game object, parses metadata from
 * the story, keeps the dialogue handler and scene, subscribes to speaker-change and dialogue
 * events, and loads the avatar. A speaker change whose name matches marks this actor as current
 * and adopts that line's tags. Those tags then steer the bubble type, the fill rate and dramatic
 * pauses. Subclasses supply metadata parsing, avatar loading, dialogue handling and the tag types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityCore;
using Ink.Runtime;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using UnityCore.Service.Event;
using UnityCore.Service.Scene;
using UnityEngine;

namespace StoryCore.Component.Ink
{
  public abstract class InkActor : UnityCoreBehaviour {
    protected UI.Dialogue.DialogueHandler dialogueHandler;
    protected bool currentActor;
    protected List<string> currentTags;
    protected InkScene parentScene;

    public InkActorMetaData Data { get; protected set; }
    public bool RespondToEvents => gameObject.activeInHierarchy;

    protected abstract Type MetaTagTypes { get; }

    public void Initialize(
      string name,
      Story story,
      UI.Dialogue.DialogueHandler dialogueHandler,
      InkScene parentScene
    ) {
      // The name is set first because OnSpeakerChange compares each event's actor name against
      // this object's name.
      gameObject.name = name;
      Data = ParseMetaData(name, story);
      this.dialogueHandler = dialogueHandler;
      this.parentScene = parentScene;

      AddEventListeners();
      LoadAvatar();
    }

    public UI.Dialogue.DialogueBubbleType GetCurrentBubbleType() {
      // Starts from the metadata's bubble type; the first current tag that names a known bubble
      // type overrides it.
      UI.Dialogue.DialogueBubbleType bubbleType = (UI.Dialogue.DialogueBubbleType)Data[InkActorMetaTagTypes.BUBBLE_TYPE];

      if(currentTags.Count > 0) {
        var currentTag = currentTags.FirstOrDefault(
          tag => dialogueHandler.BubbleTypesByTag.ContainsKey(tag.Trim())
        );
        // Tags are trimmed for both the match and the lookup.
        bubbleType = !string.IsNullOrEmpty(currentTag) ? dialogueHandler.BubbleTypesByTag[currentTag.Trim()] : bubbleType;
      }

      return bubbleType;
    }

    public float GetCurrentFillRatePerSecond() {
      // Under a Loading blockade the rate is 0. Otherwise a "fillRate:value" tag overrides the
      // metadata rate, for example "fillRate:2.5" gives 2.5.
      float fillRate = (float)Data[InkActorMetaTagTypes.BUBBLE_FILL_RATE];

      if (Blockade.IsBlocked(UnityCore.Service.Blockade.BlockadeType.Loading)) {
        fillRate = 0f;
      }
      else if (currentTags.Count > 0) {
        string result = string.Empty;
        if (TagIsValid("fillRate", out result)) {
          fillRate = float.Parse(result, CultureInfo.InvariantCulture);
        }
      }

      return fillRate;
    }

    public virtual void OnDataValueChanged(int dataKey) {
      // Only an avatar change triggers work here; overrides can react to other keys.
      if (dataKey == InkActorMetaTagTypes.AVATAR) {
        LoadAvatar();
      }
    }

    protected virtual void AddEventListeners() {
      IEventService eventService = GlobalState.Get<IEventService>();
      eventService.AddEventHandler<SpeakerChangeEvent>(OnSpeakerChange);
      eventService.AddEventHandler<DialogueEvent>(OnDialogue);
    }

    protected abstract void LoadAvatar();
    protected abstract void OnDialogue(DialogueEvent gameEvent);
    protected abstract InkActorMetaData ParseMetaData(string name, Story story);

    protected bool TagIsValid(string prefix, out string tagValue) {
      // Matches any tag that contains the prefix, and SingleOrDefault throws if two tags match.
      // The value is the text after the first colon and before any second one, for example
      // "pause:1.5" gives "1.5".
      string fullTag = currentTags.Where(x => x.Contains(prefix)).SingleOrDefault();

      tagValue = string.Empty;

      if (!string.IsNullOrEmpty(fullTag)) {
        string[] tagSplit = fullTag.Split(':');
        if (tagSplit.Length > 1) {
          tagValue = tagSplit[1];
        }
      }

      return !string.IsNullOrEmpty(tagValue);
    }


    protected bool TagIsValid(string tag) {
      return currentTags.Contains(tag);
    }

    void OnSpeakerChange(SpeakerChangeEvent gameEvent) {
      // Every actor receives each speaker change. Only the matching actor takes the new tags; the
      // others just clear their current flag.
      currentActor = gameEvent.ActorName == name;

      if (currentActor) {
        currentTags = gameEvent.Tags;
        ProcessCurrentTags();
      }
    }

    void ProcessCurrentTags() {
      string pauseValue = string.Empty;
      if (TagIsValid("pause", out pauseValue)) {
        // The value must parse as a float, with a point for decimals on any device, or this throws.
        GlobalState.Get<IEventService>().Dispatch(new DramaticPauseEvent(float.Parse(pauseValue, CultureInfo.InvariantCulture)));
      }
    }
  }
}
