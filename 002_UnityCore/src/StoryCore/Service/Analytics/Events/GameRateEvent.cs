/*
 * Plain analytics event with a rating type and numeric rating, set in the constructor and read by
 * StoryRateDataSource.
 */
using UnityCore.Event;

namespace StoryCore.Service.Analytics.Events
{
    public class GameRateEvent : IGameEvent
    {
        public GameRateEvent(string type, int rating)
        {
            Type = type;
            Rating = rating;
        }

        public string Type { get; set; }
        public int Rating { get; set; }
    }
}
