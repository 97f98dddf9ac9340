/*
 * Game config asset extending the StoryCore config with an FTUE story ID and a dialogue
 * auto-scroll duration; Get returns it typed as this subclass.
 */
using System;
using StoryCore.Model;
using UnityCore.Model;
using UnityEngine;

[CreateAssetMenu]
public class TJGameConfig : SCGameConfig
{
    public static new TJGameConfig Get()
    {
        return UnityCoreConfig.Get<TJGameConfig>();
    }

    [Serializable]
    public class FTUEConfig
    {
        public long storyID;
    }

    [Serializable]
    public class DialogueScrollerConfig
    {
        public float autoScrollDuration;
    }

	public FTUEConfig ftue;
	public DialogueScrollerConfig dialogueScroller;
}
