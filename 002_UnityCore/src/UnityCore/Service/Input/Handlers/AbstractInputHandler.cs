/*
 * Base for input handlers that holds an ordered list of listeners. AddListener removes the
 * listener first, so each listener appears only once and re-adding it moves it to the end.
 */
using System.Collections.Generic;
using UnityCore.Service.Input.Notification;

namespace UnityCore.Service.Input.Handlers {
  public abstract class AbstractInputHandler {

    private readonly List <IInputListener> listeners = new List <IInputListener > ();

    protected AbstractInputHandler () { }

    public void AddListener (IInputListener listener) {
      RemoveListener (listener);

      listeners.Add(listener);
    }

    public void RemoveListener (IInputListener listener) {
      listeners.Remove (listener);
    }

    protected IEnumerable <IInputListener> Listeners {
      get { return listeners;  }
    }

    protected int Count {
      get { return listeners.Count; }
    }
  }
}
