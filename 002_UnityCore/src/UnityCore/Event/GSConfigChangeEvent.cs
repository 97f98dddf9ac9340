/*
 * Carries no data, so only its type tells receivers what happened.
 */
using UnityCore.Model;

namespace UnityCore.Event
{
    public class GSConfigChangeEvent : IGameEvent
    {
        public GSConfigChangeEvent() { }
    }
}
