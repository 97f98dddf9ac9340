using System.Collections.Generic;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays the dialogue out as a list of bubbles, each on its speaker's side. A tap while input is
/// blocked finishes typing the latest bubble.
/// </summary>
public class TJDialogueHandler : DialogueHandler
{
    [SerializeField] Transform bubbleContainer;
    [SerializeField] GameObject speechBubblePrefab;
    [SerializeField] GameObject thoughtBubblePrefab;
    [SerializeField] GameObject narrationBubblePrefab;

    List<GameObject> bubbles = new List<GameObject>();

    /// <summary>
    /// Adds a bubble of the type below the earlier ones. Each bubble prefab carries
    /// FinalizeDialogueLayout, which fixes its size when the next line arrives.
    /// </summary>
    public GameObject CreateBubble(DialogueBubbleType bubbleType, bool displayOnRight)
    {
        GameObject bubble = Instantiate(BubblePrefabs[bubbleType], bubbleContainer, false);
        PlaceBubble(bubble, displayOnRight);
        bubbles.Add(bubble);
        return bubble;
    }

    /// <summary>
    /// The bubble's row aligns its content to the right or the left.
    /// </summary>
    public void PlaceBubble(GameObject bubble, bool displayOnRight)
    {
        bubble.GetComponent<HorizontalLayoutGroup>().childAlignment = displayOnRight ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
    }

    protected override void HideAllDialogue()
    {
        bubbles.ForEach(bubble => Destroy(bubble));
        bubbles.Clear();
    }

    protected override void InitializeBubblePrefabsMap()
    {
        BubblePrefabs = new Dictionary<DialogueBubbleType, GameObject> {
            { DialogueBubbleType.Speech, speechBubblePrefab },
            { DialogueBubbleType.Thought, thoughtBubblePrefab },
            { DialogueBubbleType.Narration, narrationBubblePrefab }
        };
    }

    protected override void OnInputWhileBlocked(InputWhileBlockedEvent gameEvent)
    {
        if (bubbles.Count > 0)
        {
            bubbles[bubbles.Count - 1].GetComponentInChildren<BubbleText>().ForceFill();
        }
    }
}
