/*
 * Item-load event sent when loading of the named item starts.
 */
namespace UnityCore.Service.Analytics.Events
{
    public class ItemLoadStartEvent : ItemLoadEvent
    {
        public ItemLoadStartEvent(string item, float time) : base(item, time) { }
    }
}
