/*
 * Carries one public, mutable bool set through the constructor.
 */
namespace UnityCore.Event
{
    public class PlayerIdleEvent : IGameEvent
    {
        public bool idle;

        public PlayerIdleEvent(bool idle)
        {
            this.idle = idle;
        }
}
}
