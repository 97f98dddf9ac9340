/*
 * Drives an Ink story for one chapter, advancing at most one line per update tick, and turns its
 * output into game events. Start waits for global state, registers handlers and loads the
 * chapter's Ink JSON under a Loading blockade; if saved inputs exist, Replay feeds them back as
 * choice selections before loading ends. Dialogue lines pause the update loop until a tap or the
 * end of a dramatic pause, speaker names become speaker-change events, and choices raise a
 * choice-reached event. Ink-bound external functions handle tolls, player-input popups, saved
 * variables and chapter completion, and several of them are released by RemoveSystemBlock, which
 * picks choice 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityCore;
using UnityCore.Service.Event;
using UnityEngine;
using Ink;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using StoryCore.Model;
using StoryCore.Service;
using StoryCore.Service.Analytics.Events;
using StoryCore.Service.Popup.Config;
using StoryCore.State;
using StoryCore.Utilities;
using UnityCore.Service.Asset;
using UnityCore.Service.Blockade;
using UnityCore.Utilities;
using Convert = System.Convert;
using IEventService = UnityCore.Service.Event.IEventService;
using IPopupService = UnityCore.Service.Popup.IPopupService;
using ISceneService = UnityCore.Service.Scene.ISceneService;
using IUpdateService = UnityCore.Service.Update.IUpdateService;
using IUpdateReceiver = UnityCore.Service.Update.IUpdateReceiver;
using PopupConfig = UnityCore.Service.Popup.Config.PopupConfig;
using PopupType = StoryCore.Service.Popup.PopupType;

namespace StoryCore.Component
{
  public class Director :
    UnityCoreBehaviour, IInkbound, IUpdateReceiver {

    [SerializeField] StoryCore.Model.Story defaultStoryData;
    [SerializeField] int defaultChapterIndex;
    [SerializeField] int defaultVariantIndex;

    protected global::Ink.Runtime.Story inkStory;
    protected InkScene currentScene;

    StoryCore.Model.Story storyData;
    long chapterIndex;
    long variantIndex;
    /// <summary>
    /// Counts ChargeToll calls in this run and is compared with the chapter's saved tollsPaid, so
    /// tolls paid before a reload pass free during replay.
    /// </summary>
    int tollCount;
    /// <summary>
    /// Position in the saved inputs list. GetReplayInput reads and advances it, for both replayed
    /// choices and replayed player input.
    /// </summary>
    int replayInputIndex;
    InkExternalFunctionHandler inkFunctionHandler;

    StoryData CurrentStoryData {
      // Looks up the user's saved data for this story on every access, so storyData must already
      // be set by LoadJSON.
      get => (GlobalState.Get<ISCUserStateService>() as SCUser).stories[storyData.id];
    }

    public ChapterData CurrentChapterData {
      get => CurrentStoryData[chapterIndex];
    }

    ChapterData LastChapterData {
      // Reads chapterIndex - 1; for example, while playing index 2 it returns index 1's saved
      // data.
      get => CurrentStoryData[chapterIndex - 1];
    }

    public void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) {
      gameEvent.FunctionHandler.RegisterExternalFunctions(this);
    }

    public void Click() {
      // Input made during any Input blockade is only reported; it does not advance the story.
      if (Blockade.IsBlocked(BlockadeType.Input)) {
        GlobalState.Get<IEventService>().Dispatch(new InputWhileBlockedEvent());
      }

      else {
        if (WaitingForTap) {
          // A pending tap is answered by dispatching choice index 0, which OnChoiceSelected picks
          // and records like any other choice.
          GlobalState.Get<IEventService>().Dispatch(new ChoiceSelectedEvent(0));
        }

        Continue();
      }
    }

    bool WaitingForTap => inkStory.WaitingForTap();

    public void OnUpdate() {
      // Advances only while Updates contains this component, which Pause and Continue manage, and
      // never while input is blocked.
      if (inkStory.canContinue && !Blockade.IsBlocked(BlockadeType.Input)) {
        string nextLine = inkStory.Continue().Trim();

        // A line that matches one of the current scene's actor names is a speaker cue rather than
        // dialogue, and its tags travel with the event; empty lines are dropped.
        if (currentScene.Data[InkSceneMetaTagTypes.ACTORS].Contains(nextLine)) {
          GlobalState.Get<IEventService>().Dispatch(new SpeakerChangeEvent(nextLine, inkStory.currentTags));
        }

        else if (nextLine.Length > 0) {
          DispatchDialogueEvent(nextLine);
        }

        // Choice-reached fires only when choices exist and neither a tap nor a blocking function
        // is pending, so those waits are not announced as player choices.
        if (!WaitingForTap && !WaitingForBlockingFunction  && inkStory.currentChoices.Count > 0) {
          GlobalState.Get<IEventService>().Dispatch(new ChoiceReachedEvent(inkStory.currentChoices));
        }
      }
    }

    /// <summary>
    /// Called once from Start after global state is ready, and subclasses may extend it. A dramatic
    /// pause maps to Pause and its completion to Continue.
    /// </summary>
    protected virtual void AddEventHandlers() {
      IEventService eventService = GlobalState.Get<IEventService>();
      eventService.AddEventHandler<DramaticPauseEvent>(Pause);
      eventService.AddEventHandler<DramaticPauseCompleteEvent>(Continue);
      eventService.AddEventHandler<ChoiceSelectedEvent>(OnChoiceSelected);
      eventService.AddEventHandler<StageTransitionEvent>(OnStageTransition);
      eventService.AddEventHandler<StageFadeCompleteEvent>(OnStageFadeComplete);
      eventService.AddEventHandler<InkStoryInitializedEvent>(OnInkStoryInitialized);
    }

    [InkExternalFunction("CompleteStory")]
    public void CompleteStory() {
      // Marks the chapter complete and stores the Ink variable state, which
      // InitializeSavedVariable reads as LastChapterData while the next chapter is playing.
      CurrentChapterData.complete = true;
      CurrentChapterData.variables = inkStory.state.variablesState.jsonToken;
      GlobalState.Get<IEventService>().Dispatch(new ChapterEndEvent());
      // Closing the end-of-story popup returns to the Hub.
      GlobalState.Get<IPopupService>().Enqueue(new EndOfStoryPopupConfig {
        StoryData = storyData,
        ChapterState = CurrentChapterData,
        closeActions = new List<System.Action> { ReturnToHub }
      });
    }

    [InkExternalFunction("RequestPlayerInput")]
    protected void RequestPlayerInput(string variableName, string promptText) {
      RequestPlayerInput(PopupType.PLAYER_INPUT_TEXT, variableName, promptText);
    }

    [InkExternalFunction("RequestPlayerAvatar")]
    protected void RequestPlayerAvatar(string variableName, string promptText) {
      RequestPlayerInput(PopupType.PLAYER_INPUT_AVATAR, variableName, promptText);
    }

    [InkExternalFunction("ChargeToll")]
    protected void ChargeToll(string tier) {
      // Each call bumps the count, so the nth toll of a chapter is toll n. With tollsPaid 2, tolls
      // 1 and 2 pass free and toll 3 goes on to be charged.
      tollCount += 1;

      if (Blockade.IsBlocked(BlockadeType.Loading) || CurrentChapterData.tollsPaid >= tollCount) {
        // During loading, or for a toll already paid, the block is released on the next frame
        // without recording anything.
        Frame.OnNextFrame(RemoveSystemBlock);
      }

      else if (SCUser.Get().subscribed) {
        // Subscribers pay nothing, but the toll is still recorded so a later replay skips it.
        RecordToll();
        Frame.OnNextFrame(RemoveSystemBlock);
      }

      else {
        // Non-subscribers see the tollbooth: paying records the toll and releases the block, while
        // closing leaves for the Hub.
        GlobalState.Get<IPopupService>().Enqueue(new TollboothPopupConfig {
          Tier = tier,
          affirmativeActions = new List<System.Action> {
            RecordToll,
            RemoveSystemBlock
          },
          closeActions = new List<System.Action> { ReturnToHub }
        });
      }
    }

    [InkExternalFunction("InitializeSavedVariable")]
    protected void InitializeSavedVariable(string variableName, string savedVariable) {
      // Assigns the named Ink variable from the previous chapter's saved variable JSON; false
      // marks this as an assignment, not a new declaration.
      var variableAssignment = new VariableAssignment(variableName, false);
      inkStory.variablesState.Assign(
        variableAssignment,
        Json.JTokenToRuntimeObject(LastChapterData.variables[savedVariable])
      );
    }

    protected void Pause() {
      // Removing this component from the update service stops OnUpdate. Both Pause and Continue do
      // nothing under a Loading blockade, where Replay calls OnUpdate itself.
      if (!Blockade.IsBlocked(BlockadeType.Loading)) {
        GlobalState.Get<IUpdateService>().Updates.Remove(this);
      }
    }
    void Continue() {
      if (!Blockade.IsBlocked(BlockadeType.Loading)) {
        GlobalState.Get<IUpdateService>().Updates.Add(this);
      }
    }

    void Start() {
      WhenGlobalStateIsReady(() => {
        // Handlers are added before the story loads, so the choice events that Replay dispatches
        // reach OnChoiceSelected.
        AddEventHandlers();
        LoadJSON();
      });
    }

    void LoadJSON() {
      // The Loading blockade spans both the load and the replay. PickChoice, ChargeToll, Pause,
      // Continue and DisplayPopupIfNotReplaying test it to tell replay apart from live play.
      Block(BlockadeType.Loading);
      var sceneService = GlobalState.Get<ISceneService>() as SCSceneHandler;
      var userService = GlobalState.Get<ISCUserStateService>() as SCUser;

      // Without a story from the scene service, the serialized story, chapter and variant defaults
      // are used together as one set.
      storyData = sceneService.CurrentStory ?? defaultStoryData;
      chapterIndex = sceneService.CurrentStory != null ? sceneService.CurrentChapterIndex : defaultChapterIndex;
      variantIndex = sceneService.CurrentStory != null ? sceneService.CurrentVariantIndex : defaultVariantIndex;

      // A completed chapter, or the forceDeleteSavedData config flag, wipes the saved chapter data
      // so play starts fresh instead of replaying.
      if (userService.stories[storyData.id][chapterIndex].complete || SCGameConfig.Get().stage.forceDeleteSavedData) {
        userService.stories[storyData.id].Delete(chapterIndex);
      }

      string inkJSONAssetName = storyData.chapters[(int)chapterIndex].variants[variantIndex].inkJSONAsset;
      GlobalState.Get<IAssetService>().LoadAssetAsync<TextAsset>(inkJSONAssetName, (json) => {
        InitializeInkStory(json);
      });
    }

    void InitializeInkStory(TextAsset inkJSON) {
      inkStory = new global::Ink.Runtime.Story(inkJSON.text);
      Frame.AtEndOfFrame(() => {
        inkFunctionHandler = new InkExternalFunctionHandler(inkStory);

        // Saved inputs mean the chapter is being resumed, so they are replayed before loading
        // ends; with no saved inputs, loading ends at once.
        if (CurrentChapterData.inputs.Count > 0) {
          StartCoroutine(Replay());
        }

        else {
          EndLoading();
        }
      });
    }

    IEnumerator Replay() {
      // Replay waits until no Input blockade remains.
      while(Blockade.IsBlocked(BlockadeType.Input)) {
        yield return null;
      }

      // Read once; PickChoice does not append inputs during loading, so this count stays fixed for
      // the whole replay.
      int numberOfInputs = CurrentChapterData.inputs.Count;

      // Each pass waits out any blocking function, advances one line, then consumes a saved input
      // if choices are showing. For saved inputs [2, 0], the loop ends once both have been read,
      // which may take several passes.
      while (replayInputIndex < numberOfInputs) {
        while (WaitingForBlockingFunction) {
          yield return null;
        }
        OnUpdate();
        PerformReplayInput();
      }

      // The saved variable state then replaces whatever the replay produced, restoring the values
      // stored at the last recorded choice or at completion.
      inkStory.state.variablesState.jsonToken = CurrentChapterData.variables;
      EndLoading();
    }

    bool WaitingForBlockingFunction => inkStory.WaitingForBlockingFunction();

    void PerformReplayInput() {
      // A saved input is consumed only when a choice is showing; it is stored as an object, so it
      // is converted to an int index.
      if (!WaitingForBlockingFunction && inkStory.currentChoices.Count > 0) {
        GlobalState.Get<IEventService>().Dispatch(
          new ChoiceSelectedEvent(Convert.ToInt32(GetReplayInput()))
        );
      }
    }

    void EndLoading() {
      // If a Loading blockade is still active after this component's block is released, the
      // chapter start waits for a Loading StopBlockadeEvent.
      Unblock(BlockadeType.Loading);
      if (Blockade.IsBlocked(BlockadeType.Loading)) {
        GlobalState.Get<IEventService>().AddEventHandler<StopBlockadeEvent>(OnStopBlockade);
      }

      else {
        ContinueAfterLoadingScreen();
      }
    }

    void OnStopBlockade(StopBlockadeEvent gameEvent) {
      if (gameEvent.Type == BlockadeType.Loading) {
        // The handler removes itself, so the chapter starts only once.
        GlobalState.Get<IEventService>().RemoveEventHandler<StopBlockadeEvent>(OnStopBlockade);
        ContinueAfterLoadingScreen();
      }
    }

    void ContinueAfterLoadingScreen() {
      GlobalState.Get<IEventService>().Dispatch(new ChapterStartEvent());
      // Updates resume one frame after the chapter-start event is dispatched.
      Frame.OnNextFrame(() => {
          Continue();
      });
    }

    void OnStageTransition(StageTransitionEvent gameEvent) {
      // OnUpdate reads this scene's actor list, so a transition must arrive before the first line
      // is processed.
      currentScene = gameEvent.CurrentScene;
    }

    void OnStageFadeComplete(StageFadeCompleteEvent gameEvent) {
      // The end of a stage fade releases the block the story is waiting on.
      RemoveSystemBlock();
    }

    void OnChoiceSelected(ChoiceSelectedEvent gameEvent) {
      PickChoice(gameEvent);
      // Picking a choice resumes the update loop that dialogue had paused.
      Continue();
    }

    void PickChoice(ChoiceSelectedEvent gameEvent) {
      inkStory.ChooseChoiceIndex(gameEvent.Index);
      if (!Blockade.IsBlocked(BlockadeType.Loading)) {
        // Only live choices are saved: the variable state at that moment and the chosen index, so
        // a later load can replay them. During replay nothing is written.
        CurrentChapterData.variables = inkStory.state.variablesState.jsonToken;
        CurrentChapterData.AddUserInput(gameEvent.Index);

        ChapterUpdateEvent.Dispatch(
          gameEvent.ChoiceGroupID,
          gameEvent.Premium
        );
      }
    }

    void DispatchDialogueEvent(string text) {
      GlobalState.Get<IEventService>().Dispatch(new DialogueEvent(text));
      Pause();
    }

    void ReturnToHub() {
      GlobalState.Get<ISceneService>().TransitionToScene("Hub");
    }

    void RequestPlayerInput(int popupType, string variableName, string promptText) {
      System.Action replayCallback = () => {
        // On replay, the saved value is written straight into the Ink variable instead of showing
        // the popup, and the next saved input is consumed.
        inkStory.variablesState[variableName] = GetReplayInput();
      };

      DisplayPopupIfNotReplaying(replayCallback, new PlayerInputPopupConfig {
        Type = popupType,
        inkStory = inkStory,
        chapterData = CurrentChapterData,
        variableName = variableName,
        promptText = promptText,
        closeActions = new List<System.Action> { RemoveSystemBlock }
      });
    }

    void DisplayPopupIfNotReplaying(System.Action replayCallback, PopupConfig config) {
      // While loading, the replay callback stands in for the popup and the block is released on
      // the next frame, mirroring what closing the popup would do.
      if (Blockade.IsBlocked(BlockadeType.Loading)) {
        replayCallback?.Invoke();

        Frame.OnNextFrame(RemoveSystemBlock);
      }

      else {
        GlobalState.Get<IPopupService>().Enqueue(config);
      }
    }

    void RemoveSystemBlock() {
      // Blocking waits are continued by choosing index 0. This one release serves tolls,
      // player-input popups and stage fades.
      inkStory.ChooseChoiceIndex(0);
    }

    void RecordToll() {
      // Stores the count rather than adding to it: paying toll 3 sets tollsPaid to 3.
      CurrentChapterData.tollsPaid = tollCount;
    }

    object GetReplayInput() {
      // The post-increment returns inputs[i] and moves to i + 1, so each saved input is consumed
      // exactly once.
      return CurrentChapterData.inputs[replayInputIndex++];
    }
  }
}
