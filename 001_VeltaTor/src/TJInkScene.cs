using System;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Dialogue;
using UnityCore;
using UnityCore.Service.Asset;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage scene: one actor per name in its "actors" tag and one background per name in its
/// "backgrounds" tag, the first of which starts active.
/// </summary>
public class TJInkScene : InkScene
{
    [SerializeField] GameObject actorPrefab;
    [SerializeField] GameObject backgroundPrefab;

    protected override Type MetaTagTypes
    {
        get { return typeof(InkSceneMetaTagTypes); }
    }

    /// <summary>
    /// Throws when the scene has no background of that name.
    /// </summary>
    public override void ChangeActiveBackground(string name)
    {
        GameObject activeBackground = backgrounds[name];
        foreach (GameObject background in backgrounds.Values)
        {
            background.SetActive(background == activeBackground);
        }
    }

    protected override void PopulateActors(Story story, DialogueHandler dialogueHandler)
    {
        Data[InkSceneMetaTagTypes.ACTORS].ForEach(actorName => {
            GameObject actor = Instantiate(actorPrefab, transform, false);
            actor.GetComponent<InkActor>().Initialize(actorName, story, dialogueHandler, this);
        });
    }

    protected override void PopulateBackgrounds()
    {
        Data[InkSceneMetaTagTypes.BACKGROUNDS].ForEach(backgroundName => {
            GameObject background = Instantiate(backgroundPrefab, transform, false);
            background.name = backgroundName;
            background.SetActive(backgrounds.Count == 0);
            backgrounds.Add(backgroundName, background);

            Image image = background.GetComponent<Image>();
            GlobalState.Get<IAssetService>().LoadAssetAsync<Sprite>(backgroundName, sprite => {
                image.sprite = sprite;
            });
        });
    }
}
