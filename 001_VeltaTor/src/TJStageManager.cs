using StoryCore.Component;
using StoryCore.Event;
using UnityCore;
using UnityCore.Service.Event;

/// <summary>
/// Fades the stage through its transition overlay: FadeIn clears the overlay and FadeOut covers
/// the stage, each announcing StageFadeCompleteEvent when done.
/// </summary>
public class TJStageManager : StageManager
{
    protected override void StageFadeIn(float duration)
    {
        Fade(duration, 0f, true);
    }

    protected override void StageFadeOut(float duration)
    {
        Fade(duration, 1f, false);
    }

    void Fade(float duration, float targetAlpha, bool fadeIn)
    {
        FadeTransitionOverlay(duration, targetAlpha, () => {
            GlobalState.Get<IEventService>().Dispatch(new StageFadeCompleteEvent(fadeIn));
        });
    }
}
