/*
 * Exposes Dispatch, which sends a TutorialCompleteEvent through the shared event service.
 */
using UnityCore.Service.Event;

namespace UnityCore.Service.Tutorial
{
    public class DispatchTutorialCompleteEvent : UnityCoreBehaviour
    {
        public void Dispatch()
        {
            GlobalState.Get<IEventService>().Dispatch(new TutorialCompleteEvent());
        }
    }
}
