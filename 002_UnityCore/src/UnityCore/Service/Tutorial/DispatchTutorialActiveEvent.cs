/*
 * Dispatches TutorialActiveEvent(true) each time the component is enabled and
 * TutorialActiveEvent(false) when it is destroyed; merely disabling it sends nothing.
 */
using UnityCore.Service.Event;

namespace UnityCore.Service.Tutorial
{
    public class DispatchTutorialActiveEvent : UnityCoreBehaviour
    {
        protected void OnEnable()
        {
            GlobalState.Get<IEventService>().Dispatch(new TutorialActiveEvent(true));
        }

        protected override void OnDestroy()
        {
            GlobalState.Get<IEventService>().Dispatch(new TutorialActiveEvent(false));
        }
    }
}
