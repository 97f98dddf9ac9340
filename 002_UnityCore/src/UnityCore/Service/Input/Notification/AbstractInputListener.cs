/*
 * Component that registers with handler type T through InputNotificationEvent while enabled and
 * unregisters when disabled. When the handler notifies it, the onInput event set in the Inspector
 * fires.
 */
using UnityCore.Service.Input.Handlers;
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Service.Input.Notification {
  public abstract class AbstractInputListener <T> : UnityCoreBehaviour, IInputListener where T : IInputHandler {
    [SerializeField]
    private UnityEvent onInput;


    protected AbstractInputListener () { }

    public void Notify () {
      onInput.Invoke ();
    }

    private void OnEnable () {
      InputNotificationEvent.Add <T>(this);
    }

    private void OnDisable () {
      InputNotificationEvent.Remove <T>(this);
    }
  }
}
