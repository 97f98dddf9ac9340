/*
 * Pooled event for a chapter step, carrying a choice group, a premium flag, an avatar asset and
 * typed user input. Dispatch fills a pooled instance inside its callback.
 */
using UnityCore.Event;

namespace StoryCore.Service.Analytics.Events
{
    public class ChapterUpdateEvent : PooledEvent<ChapterUpdateEvent>
    {
        public ChapterUpdateEvent() { }

        public int? ChoiceGroupID { get; private set; }

        public bool PremiumChoice { get; private set; }

        public string AvatarAsset { get; private set; }

        public string UserInput { get; private set; }

        public static void Dispatch(int? choiceGroupID = null, bool premium = false, string avatarAsset = null, string userInput = null)
        {
            // Nothing is sent unless there is a non-negative choice group, an avatar asset or user
            // input. The premium flag alone never triggers a dispatch.
            if ((choiceGroupID.HasValue && choiceGroupID >= 0) || avatarAsset != null || userInput != null)
            {
                DispatchPooled(gameEvent =>
                {
                    gameEvent.ChoiceGroupID = choiceGroupID;
                    gameEvent.PremiumChoice = premium;
                    gameEvent.AvatarAsset = avatarAsset;
                    gameEvent.UserInput = userInput;
                });
            }
        }
    }
}
