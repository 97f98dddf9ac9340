using System;
using System.Collections.Generic;
using System.Linq;
using Ink.Runtime;
using StoryCore.Component.Ink;

/// <summary>
/// Actor metadata with the actor's side, read from its "display_on_right" tag and observed through
/// the story variable "&lt;ACTOR&gt;_DISPLAY_ON_RIGHT".
/// </summary>
public class TJInkActorMetaData : InkActorMetaData
{
    public TJInkActorMetaData(InkActor parent, string name, Story story) : base(parent, name, story) { }

    protected override Type MetaTagTypes
    {
        get { return typeof(TJInkActorMetaTagTypes); }
    }

    protected override void ParseData(Dictionary<int, List<string>> metaData)
    {
        base.ParseData(metaData);
        // An actor without the tag shows on the left.
        data[TJInkActorMetaTagTypes.DISPLAY_ON_RIGHT] = metaData[TJInkActorMetaTagTypes.DISPLAY_ON_RIGHT].Select(bool.Parse).SingleOrDefault();
    }
}
