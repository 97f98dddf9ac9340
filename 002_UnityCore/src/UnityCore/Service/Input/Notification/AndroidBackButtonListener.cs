/*
 * Listener bound to AndroidBackButton: its onInput fires on a back press while it is the latest
 * registered listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityCore.Service.Input.Handlers;

namespace UnityCore.Service.Input.Notification {
  public sealed class AndroidBackButtonListener : AbstractInputListener < AndroidBackButton > {
    public AndroidBackButtonListener () { }
  }
}
