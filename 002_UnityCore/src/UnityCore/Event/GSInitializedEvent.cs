/*
 * Carries the GSDescriptor given at construction; outside code can read but not reassign it.
 */
using UnityCore.Config;

namespace UnityCore.Event
{
    public class GSInitializedEvent : IGameEvent
    {
        public GSDescriptor Descriptor { get; private set; }

        public GSInitializedEvent(GSDescriptor descriptor)
        {
            Descriptor = descriptor;
        }
    }
}
