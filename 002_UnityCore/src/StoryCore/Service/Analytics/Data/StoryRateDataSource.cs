/*
 * Reports a GameRateEvent's rating and rating type as the "rating" and "rating_type" fields, with
 * each provider taking the concrete event type.
 */
using StoryCore.Service.Analytics.Events;
using UnityCore.Service.Analytics.Data;

namespace StoryCore.Service.Analytics.Data
{
    public class StoryRateDataSource : AnalyticsDataSource
    {
        const string RATING = "rating";
        const string RATING_TYPE = "rating_type";

        [DataProvider(RATING)]
        object Rating(GameRateEvent gameEvent)
        {
            return gameEvent.Rating;
        }

        [DataProvider(RATING_TYPE)]
        object RatingType(GameRateEvent gameEvent)
        {
            return gameEvent.Type;
        }
    }
}
