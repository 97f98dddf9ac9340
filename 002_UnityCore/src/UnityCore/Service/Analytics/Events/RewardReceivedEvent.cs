/*
 * Records a received reward: the item ID, the amount and the bundle ID.
 */
#pragma warning disable

namespace UnityCore.Service.Analytics.Events
{
    public class RewardReceivedEvent : UnityCore.Event.IGameEvent, IBundleIDEvent, IAmountEvent, IItemIDEvent
    {
        public string ItemID { get; set; }
        public long Amount { get; set; }
        public string BundleID { get; set; }
    }
}
