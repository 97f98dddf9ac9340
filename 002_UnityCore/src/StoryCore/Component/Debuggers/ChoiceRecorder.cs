/*
 * Records a snapshot each time the story reaches a choice, and lets the user rewind to one of
 * those snapshots. Once global state is ready, three event handlers feed shared state. Dialogue
 * events update the last dialogue text, choice-selected events bump an input counter, and
 * choice-reached events push a record holding both to the front of the list and rebuild the
 * dropdown. JumpToChoice passes a record's count to TruncateUserInput and reloads the Stage scene.
 */
using System.Collections.Generic;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Scene;
using UnityCore.Service.Transform;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class ChoiceRecorder : UnityCoreBehaviour {
    [SerializeField] Director director;
    [SerializeField] Dropdown dropdown;

    /// <summary>
    /// Counts the choices selected so far in this scene, so each record stores how many inputs were
    /// made before its choice.
    /// </summary>
    int inputCount;
    string lastDialogue;
    readonly List<ChoiceRecord> choiceRecords = new List<ChoiceRecord>();

    class ChoiceRecord {
      public int input;
      public string lastDialogue;
    }

    void Start() {
      WhenGlobalStateIsReady(() => {
        IEventService eventService = GlobalState.Get<IEventService>();
        eventService.AddEventHandler<ChoiceReachedEvent>(RecordChoiceData);
        eventService.AddEventHandler<ChoiceSelectedEvent>(AdvanceInputCount);
        eventService.AddEventHandler<DialogueEvent>(RecordLastDialogue);
        dropdown.gameObject.SetActive(false);
      });
    }

    protected override void OnDestroy() {
      IEventService eventService = GlobalState.Get<IEventService>();
      eventService.RemoveEventHandler<ChoiceReachedEvent>(RecordChoiceData);
      eventService.RemoveEventHandler<ChoiceSelectedEvent>(AdvanceInputCount);
      eventService.RemoveEventHandler<DialogueEvent>(RecordLastDialogue);
      base.OnDestroy();
    }

    public void JumpToChoice(int choiceRecordIndex) {
      // Expects a dropdown index of 1 or more, because entry 0 is the heading; entry 1 maps to
      // choiceRecords[0], the newest record.
      director.CurrentChapterData.TruncateUserInput(choiceRecords[choiceRecordIndex - 1].input);
      GlobalState.Get<ISceneService>().TransitionToScene("Stage");
    }

    void RecordChoiceData(ChoiceReachedEvent gameEvent) {
      // Inserting at index 0 keeps the newest choice first, which matches the order the dropdown
      // shows.
      choiceRecords.Insert(0, new ChoiceRecord {
        input = inputCount,
        lastDialogue = lastDialogue
      });
      RebuildOptions();
    }

    void AdvanceInputCount() {
      inputCount++;
    }

    void RecordLastDialogue(DialogueEvent gameEvent) {
      lastDialogue = gameEvent.Text;
    }

    void RebuildOptions() {
      dropdown.ClearOptions();

      // The fixed heading sits at index 0, which is why JumpToChoice subtracts 1 from the index it
      // receives.
      var options = new List<Dropdown.OptionData> { new Dropdown.OptionData("-- Jump To Previous Choice --")};
      foreach (ChoiceRecord choiceRecord in choiceRecords) {
        options.Add(new Dropdown.OptionData(choiceRecord.lastDialogue));
      }
      dropdown.AddOptions(options);

      dropdown.gameObject.SetActive(true);
    }
  }
}
