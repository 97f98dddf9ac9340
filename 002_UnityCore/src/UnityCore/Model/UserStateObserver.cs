/*
 * An Observer whose target is a StateHandler. Once global state is ready, Start binds to
 * StateHandler and registers SetTarget for FinishUserStateChangeEvent, so the target is rebound
 * after each user state change. Destroy removes that handler.
 */
using UnityCore.Service.Event;
using UnityCore.State;

namespace UnityCore.Model
{
    public abstract class UserStateObserver : Observer
    {
        protected abstract StateHandler StateHandler { get; }

        protected virtual void SetTarget()
        {
            Target = StateHandler;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalState.Get<IEventService>().RemoveEventHandler<FinishUserStateChangeEvent>(SetTarget);
        }

        void Start()
        {
            WhenGlobalStateIsReady(() =>
            {
                SetTarget();
                GlobalState.Get<IEventService>().Persistent.AddEventHandler<FinishUserStateChangeEvent>(SetTarget);
            });
        }
    }
}
