/*
 * Creates input handlers from configured type names, updates them each frame and routes listener
 * registrations to them. Initialize builds the handlers and, only if at least one is valid,
 * subscribes to InputNotificationEvent, joins the update list and watches scene loads.
 * OnInputNotification picks the first handler matching the event's handler type and adds or
 * removes the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityCore.Service;
using UnityCore.Service.Update;
using UnityCore.Utilities;
using UnityCore.Service.Event;
using UnityCore.Service.Event.Invocation;
using UnityCore.Service.Input.Handlers;
using UnityCore.Service.Input.Notification;

namespace UnityCore.Service.Input {
  public sealed class InputService : IInputService, IUpdateReceiver, ISharedService {
    [JsonProperty("handlers")]
    private string [] handlerTypes;

    private readonly List <IInputHandler> handlers = new List <IInputHandler> ();

    public InputService () { }

    public void Initialize () {
      // Each name goes through Type.GetType and Activator.CreateInstance, so each entry must name
      // a loadable IInputHandler type with a public parameterless constructor. Handlers whose
      // IsValid is false are dropped.
      handlers.AddRange (handlerTypes.Select (Type.GetType).Select (Activator.CreateInstance).Cast <IInputHandler> ().Where (handler => handler.IsValid));

      if (handlers.Count > 0) {
        GlobalState.Get <IEventService> ().Persistent.AddEventHandler <InputNotificationEvent>(OnInputNotification);
        GlobalState.Get <IUpdateService> ().Updates.Add(this);
        SceneManager.sceneLoaded += OnSceneLoaded;
      }
    }

    public void OnUpdate () {
      foreach (IInputHandler handler in handlers) {
        handler.Update ();
      }
    }

    private void OnSceneLoaded (UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode) {
      // Adds this service to the update list again at the end of the frame after each scene load.
      Frame.AtEndOfFrame (() => { GlobalState.Get <IUpdateService>().Updates.Add(this); } );
    }

    private void OnInputNotification (InputNotificationEvent gameEvent) {
      // IsAssignableFrom lets a base class or interface in the event match a concrete handler.
      IInputHandler handler = handlers.FirstOrDefault (h => gameEvent.HandlerType.IsAssignableFrom (h.GetType()));

      if (handler != null) {
        if (gameEvent.Operation == InputNotificationEvent.ListenerOperation.Add) {
          handler.AddListener (gameEvent.Listener);
        } else if (gameEvent.Operation == InputNotificationEvent.ListenerOperation.Remove) {
          handler.RemoveListener (gameEvent.Listener);
        }
      }
    }
  }
}
