using System;
using Event.Stage.Actor;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Event;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage actor: shows its avatar, and while it is the speaker puts each line in a new bubble of
/// its current bubble type, on its side of the screen.
/// </summary>
public class TJInkActor : InkActor
{
    [SerializeField] Image avatar;

    /// <summary>
    /// The bubble of the actor's latest line; null before its first line.
    /// </summary>
    GameObject bubble;

    protected override Type MetaTagTypes
    {
        get { return typeof(TJInkActorMetaTagTypes); }
    }

    bool DisplayOnRight
    {
        get { return Convert.ToBoolean(Data[TJInkActorMetaTagTypes.DISPLAY_ON_RIGHT]); }
    }

    TJDialogueHandler DialogueHandler
    {
        get { return (TJDialogueHandler)dialogueHandler; }
    }

    /// <summary>
    /// A new side, from the story variable, is announced with ActorSideChangeEvent.
    /// </summary>
    public override void OnDataValueChanged(int dataKey)
    {
        base.OnDataValueChanged(dataKey);

        if (dataKey == TJInkActorMetaTagTypes.DISPLAY_ON_RIGHT)
        {
            GlobalState.Get<IEventService>().Dispatch(new ActorSideChangeEvent(name, DisplayOnRight));
        }
    }

    protected override void AddEventListeners()
    {
        base.AddEventListeners();
        GlobalState.Get<IEventService>().AddEventHandler<ActorSideChangeEvent>(OnActorSideChange);
    }

    protected override InkActorMetaData ParseMetaData(string name, Story story)
    {
        return new TJInkActorMetaData(this, name, story);
    }

    protected override void LoadAvatar()
    {
        GlobalState.Get<IAssetService>().LoadAssetAsync<Sprite>((string)Data[InkActorMetaTagTypes.AVATAR], sprite => {
            avatar.sprite = sprite;
        });
    }

    /// <summary>
    /// Only the speaker of a scene on stage shows the line.
    /// </summary>
    protected override void OnDialogue(DialogueEvent gameEvent)
    {
        if (currentActor && RespondToEvents)
        {
            bubble = DialogueHandler.CreateBubble(GetCurrentBubbleType(), DisplayOnRight);
            bubble.GetComponent<Image>().color = (Color)Data[InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR];

            BubbleText bubbleText = bubble.GetComponentInChildren<BubbleText>();
            bubbleText.Configure(gameEvent.Text, this);
            bubbleText.Display();
        }
    }

    /// <summary>
    /// Moves the actor's latest bubble to the new side; later bubbles take the side from Data.
    /// </summary>
    void OnActorSideChange(ActorSideChangeEvent gameEvent)
    {
        if (gameEvent.ActorName == name && bubble != null)
        {
            DialogueHandler.PlaceBubble(bubble, gameEvent.DisplayOnRight);
        }
    }
}
