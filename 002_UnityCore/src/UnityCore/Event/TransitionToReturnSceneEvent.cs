/*
 * Carries no data; receivers react to the event's type alone.
 */
namespace UnityCore.Event
{
    public class TransitionToReturnSceneEvent : IGameEvent
    {
        public TransitionToReturnSceneEvent() { }
    }
}
