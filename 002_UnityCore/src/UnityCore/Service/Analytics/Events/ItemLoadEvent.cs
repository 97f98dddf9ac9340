/*
 * Shared base for item-load start and end events; the item ID and time are fixed when it is built.
 */
namespace UnityCore.Service.Analytics.Events
{
    public abstract class ItemLoadEvent : UnityCore.Event.IGameEvent, IItemIDEvent
    {
        public ItemLoadEvent(string item, float time)
        {
            ItemID = item;
            Time = time;
        }

        public string ItemID { get; private set; }
        public float Time { get; private set; }
    }
}
