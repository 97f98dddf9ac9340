/*
 * Binds event definitions, usually read from JSON, to runtime event types and routes matching game
 * events to a subclass. Initialize turns each definition's EventName and Assembly into a Type,
 * groups the definitions per type in eventMap and subscribes OnEvent on the persistent event
 * service. OnEvent then passes every definition stored for the raised event's type to HandleEvent,
 * and definitions whose type cannot be found are logged and skipped.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityCore.Event;
using UnityCore.Service.Event;

namespace UnityCore.Service.Event.Dynamic {

  public abstract class DynamicEventListener <T> where T : BaseEventDefinition {

    /// <summary>
    /// Maps each resolved event type to every definition that named it; written by Initialize and
    /// read by OnEvent.
    /// </summary>
    private readonly Dictionary <Type, List <T>> eventMap = new Dictionary <Type, List <T>> ();

    protected DynamicEventListener () { }

    protected void InitializeFromJSON (string json) {
      Initialize (JsonConvert.DeserializeObject <T []> (json));
    }

    protected void Initialize (T [] events) {
      IEventService eventService = GlobalState.Get <IEventService> ();

      foreach (T eventDefinition in events) {
        // Builds an assembly-qualified name such as "MyEvent, MyAssembly" so Type.GetType can look
        // outside the calling assembly; it returns null when the type is not found.
        Type eventType = Type.GetType (String.Format("{0}, {1}", eventDefinition.EventName, eventDefinition.Assembly));

        if (eventType != null) {
          if (!eventMap.ContainsKey (eventType)) {
            eventMap.Add (eventType, new List <T> ());
          }

          eventMap [eventType].Add (eventDefinition);

          eventService.Persistent.AddEventHandler (eventType, OnEvent);
        } else {
          GlobalState.GetLogger (GetType ()).Warn (String.Format ("Dynamic event is looking for missing event type {0} in class {1}.", eventDefinition.EventName, GetType().Name));
        }
      }
    }

    protected abstract void HandleEvent (T eventDefinition, IGameEvent gameEvent);

    private void OnEvent (IGameEvent gameEvent) {
      foreach (T eventDefinition in eventMap [gameEvent.GetType ()]) {
        HandleEvent (eventDefinition, gameEvent);
      }
    }
  }
}
