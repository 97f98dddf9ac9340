/*
 * A game event that carries no data; its type alone carries meaning.
 */
using UnityCore.Event;

namespace UnityCore.State
{
    public sealed class StartUserStateChangeEvent : IGameEvent
    {
        public StartUserStateChangeEvent()
        {
        }
    }
}
