/*
 * Game event with no fields; only its type means anything to listeners.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
    public class AppInitStartEvent : IGameEvent
    {
        public AppInitStartEvent ()
        {
        }
    }
}
