/*
 * Marks one tutorial step, identified by its public step number.
 */
namespace UnityCore.Service.Analytics.Events
{
    public class GameTutorialStepEvent : UnityCore.Event.IGameEvent
    {
        public int stepNumber;
    }
}
