namespace StoryCore.Service.Analytics.Events
{
    /// <summary>
    /// Reward event that also carries the id of the advertisement shown.
    /// </summary>
    public class RewardReceivedEvent : UnityCore.Service.Analytics.Events.RewardReceivedEvent
    {
        /// <summary>
        /// The identifier for the advertisement that was shown.
        /// </summary>
        public string AdvertisementID { get; set; }
    }
}
