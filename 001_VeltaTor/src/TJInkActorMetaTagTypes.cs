using StoryCore.Component.Ink;

/// <summary>
/// Adds the side of the screen the actor's bubbles show on ("display_on_right: True").
/// </summary>
public class TJInkActorMetaTagTypes : InkActorMetaTagTypes
{
    public const int DISPLAY_ON_RIGHT = 3;
}
