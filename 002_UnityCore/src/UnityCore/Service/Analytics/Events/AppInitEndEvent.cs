/*
 * Game event with no fields; listeners react only to its type.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
    public class AppInitEndEvent : IGameEvent
    {
        public AppInitEndEvent ()
        {
        }
    }
}
