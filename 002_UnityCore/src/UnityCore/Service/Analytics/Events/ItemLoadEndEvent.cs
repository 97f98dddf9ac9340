/*
 * Item-load event sent when loading of the named item ends.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
    public class ItemLoadEndEvent : ItemLoadEvent
    {
        public ItemLoadEndEvent(string item, float time) : base(item, time) { }
    }
}
