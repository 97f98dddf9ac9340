/*
 * Supplies social_ref from an ISocialReferrerEvent, using "auto_connect" when the event's referrer
 * is null or empty.
 */
using UnityCore.Service.Analytics.Data;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class SocialDataSource : AnalyticsDataSource
    {
        private const string SOCIAL_REFERRER = "social_ref";

        [DataProvider(SOCIAL_REFERRER)]
        private object SocialReferrer (Events.ISocialReferrerEvent gameEvent)
        {
            return ! string.IsNullOrEmpty(gameEvent.SocialReferrer) ? gameEvent.SocialReferrer : "auto_connect";
        }
    }
}
