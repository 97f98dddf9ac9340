/*
 * Carries the social referrer string of a social click.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
    public class SocialClickEvent : IGameEvent, ISocialReferrerEvent
    {
        public string SocialReferrer { get; set; }
    }
}
