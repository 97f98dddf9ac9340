/*
 * Shows a dialogue bubble's text, optionally typing it out character by character. Configure
 * stores the text, applies the actor's bubble text color and turns the actor's fill rate per
 * second into seconds per character. Display then fixes the layout and, if that interval is
 * positive, starts filling by blocking input and registering with the update service. Each
 * OnUpdate appends as many characters as the elapsed time allows. Filling ends when the text is
 * complete or when ForceFill shows it all at once, and both paths lift the input blockade.
 */
using System.Linq;
using StoryCore.Component.Ink;
using UnityCore;
using UnityCore.Service.Update;
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI.Dialogue {
  public class BubbleText : UnityCoreBehaviour, DialogueBubbleComponent, IUpdateReceiver {
    [SerializeField]
    private Text textToFill;

    [SerializeField]
    private HorizontalLayoutGroup layoutGroup;

    private bool filling;
    private string incomingText;
    private float fillRatePerCharacter;
    private float lastFillTime;

    private bool HasFillRate { get { return fillRatePerCharacter > 0; } }

    public void Configure(string text, InkActor actor) {
      incomingText = text;
      textToFill.text = text;
      textToFill.color = (Color) actor.Data[InkActorMetaTagTypes.BUBBLE_TEXT_COLOR];

      float fillRate = actor.GetCurrentFillRatePerSecond();
      // A rate of 20 per second gives 0.05 seconds per character. A zero or negative rate gives 0,
      // which means the text is shown whole without filling.
      fillRatePerCharacter = fillRate > 0 ? 1 / fillRate : 0;
    }

    public void Display() {
      if (!filling) {
        textToFill.alignment = TextAnchor.UpperLeft;
        DisableLayoutControl();

        if (HasFillRate) {
          // Line breaks are taken from the layout of the full text before the field is emptied, so
          // the typed-out text wraps the same way the finished text does.
          InsertLineBreaks();
          textToFill.text = string.Empty;
          StartFilling();
        }
      }
    }

    public void ForceFill() {
      if (filling) {
        StopFilling();
      }

      textToFill.text = incomingText;
    }

    public void OnUpdate() {
      float timeSinceLastFill = Time.time - lastFillTime;

      if (timeSinceLastFill > fillRatePerCharacter) {
        // Characters due are the elapsed time divided by the per-character interval, capped by
        // what remains. With 0.05 s per character and 0.12 s elapsed, 2 characters are added, and
        // lastFillTime is set 0.02 s back so the leftover time carries into the next update.
        int charactersToFill = (int) Mathf.Min(timeSinceLastFill / fillRatePerCharacter, incomingText.Length - textToFill.text.Length);
        textToFill.text += incomingText.Substring(textToFill.text.Length, charactersToFill);
        lastFillTime = Time.time - (timeSinceLastFill % fillRatePerCharacter);

        if (textToFill.text.Length == incomingText.Length) {
          StopFilling();
        }
      }
    }

    private void StartFilling() {
      filling = true;
      Block(UnityCore.Service.Blockade.BlockadeType.Input);
      lastFillTime = Time.time;
      GlobalState.Get<UnityCore.Service.Update.IUpdateService>().Updates.Add(this);
    }

    private void StopFilling() {
      GlobalState.Get<UnityCore.Service.Update.IUpdateService>().Updates.Remove(this);
      Unblock(UnityCore.Service.Blockade.BlockadeType.Input);
      filling = false;
    }

    private void DisableLayoutControl() {
      layoutGroup.childControlWidth = false;
      layoutGroup.childControlHeight = false;
    }

    private void InsertLineBreaks() {
      UILineInfo[] linesInfo = textToFill.cachedTextGeneratorForLayout.GetLinesArray();

      if (linesInfo.Length > 0) {
        // Line start indices are applied from the last to the first, so each insertion does not
        // shift the positions still waiting to be inserted. The first line's index 0 is skipped.
        linesInfo
          .Select(line => line.startCharIdx)
          .Where(index => index > 0)
          .Reverse()
          .ToList()
          .ForEach(index => { incomingText = incomingText.Insert(index, "\n"); });
      }
    }
  }
}
