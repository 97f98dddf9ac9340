/*
 * Base for events dispatched through the event service, where T is the derived event type itself;
 * each static helper takes a T from GetPooledEvent and dispatches it with DispatchPooled, so
 * GlobalState.Create must already have run.
 */
using System;
using UnityCore.Service.Event;

namespace UnityCore.Event
{
    public abstract class PooledEvent<T> : IGameEvent where T : PooledEvent<T>
    {
        protected PooledEvent() { }

        protected static void DispatchPooled()
        {
            GlobalState.Get<IEventService>().DispatchPooled(GlobalState.Get<IEventService>().GetPooledEvent<T>());
        }

        protected static void DispatchPooled(Action<T> initializer)
        {
            T e = GlobalState.Get<IEventService>().GetPooledEvent<T>();
            // The initializer runs before dispatch, so receivers see the filled fields.
            initializer(e);

            GlobalState.Get<IEventService>().DispatchPooled(e);
        }
    }
}
