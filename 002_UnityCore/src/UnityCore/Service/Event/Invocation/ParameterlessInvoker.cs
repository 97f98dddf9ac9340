/*
 * Wraps an Action with no arguments as an Invoker: Invoke ignores the incoming event, and Target
 * returns the stored delegate.
 */
using System;
using UnityCore.Event;

namespace UnityCore.Service.Event.Invocation {
  public sealed class ParameterlessInvoker : Invoker {

    public ParameterlessInvoker () { }

    public object Target {
      get { return this.Handler; }
    }

    public Action Handler {
      get;
      set;
    }

    public void Invoke(IGameEvent gameEvent) {
      Handler ();
    }
  }
}
