/*
 * Class attribute naming a supported analytics event type; one class can carry it many times, once
 * per type.
 */
#pragma warning disable

namespace UnityCore.Service.Analytics.Events
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SupportAnalyticsEventAttribute : Attribute
    {
        public SupportAnalyticsEventAttribute(Type eventType)
        {
            EventType = eventType;
        }

        public Type EventType { get; private set; }
    }
}
