/*
 * Carries the data for an in-game item purchase: currency, amount and item ID.
 */
namespace UnityCore.Service.Analytics.Events
{
    public class GameItemBuyEvent : UnityCore.Event.IGameEvent, ICurrencyEvent, IAmountEvent, IItemIDEvent
    {
        public string Currency { get; set; }
        public long Amount { get; set; }
        public string ItemID { get; set; }
    }
}
