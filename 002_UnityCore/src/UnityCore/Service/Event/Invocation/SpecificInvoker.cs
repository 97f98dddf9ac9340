/*
 * Wraps an Action<T> as an Invoker: Invoke casts the incoming event to T, so an event of any other
 * type throws InvalidCastException.
 */
using System;
using UnityEngine;
using UnityCore.Event;

namespace UnityCore.Service.Event.Invocation {
  public sealed class SpecificInvoker<T> : Invoker where T : IGameEvent {

    public SpecificInvoker () { }

    public object Target {
      get { return this.Handler; }
    }

    public Action<T> Handler {
      get;
      set;
    }

    public void Invoke(IGameEvent gameEvent) {
      Handler((T) gameEvent);
    }
  }
}
