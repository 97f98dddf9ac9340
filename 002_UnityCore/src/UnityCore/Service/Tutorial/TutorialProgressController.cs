/*
 * Turns configured game events into tutorial progress events. In Start, each inspector mapping
 * names an event type; a handler for it is added to the event service's persistent handlers and
 * recorded in handlers. When that event fires, a TutorialProgressEvent with the mapped trigger is
 * dispatched. Loading a scene named Map dispatches the SagaMap trigger directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCore.Service.Tutorial {

	public sealed class TutorialProgressController :
		UnityCoreBehaviour {

		[SerializeField] private System.Collections.Generic.List<EventTriggerMapping> mappings;
		/// <summary>
		/// Each event type is paired with the exact delegate that was added, so RemoveEventHandler
		/// is given that same delegate on destroy.
		/// </summary>
		private readonly List<KeyValuePair<Type, Action>> handlers = new List<KeyValuePair<Type, Action>>();

		public TutorialProgressController()
		{
		}

		public void Start()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;

			foreach (EventTriggerMapping mapping in mappings) {
				RegisterMapping (mapping.eventName, mapping.trigger);
			}
		}

		private void RegisterMapping(string eventName, TutorialTrigger trigger)
		{
			// Type.GetType needs a resolvable name (namespace-qualified, or assembly-qualified for
			// types in other assemblies), and it returns null when the name does not resolve.
			Type eventType = Type.GetType(eventName);
			// The lambda captures this mapping's trigger, so each mapping gets its own delegate.
			Action handler = () => DispatchTrigger(trigger);
			GlobalState.Get<UnityCore.Service.Event.IEventService>().Persistent.AddEventHandler(eventType, handler);
			handlers.Add(new KeyValuePair<Type, Action>(eventType, handler));
		}

		/// <summary>
		/// The scene and mapping handlers go with this controller, so a new one does not add to them.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			SceneManager.sceneLoaded -= OnSceneLoaded;
			foreach (KeyValuePair<Type, Action> registered in handlers) {
				GlobalState.Get<UnityCore.Service.Event.IEventService>().Persistent.RemoveEventHandler(registered.Key, registered.Value);
			}
		}

		private void DispatchTrigger(TutorialTrigger trigger)
		{
			GlobalState.Get<UnityCore.Service.Event.IEventService>().Dispatch(new TutorialProgressEvent(trigger, 0L));
		}

		private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			// The scene name must match exactly, including case.
			if (scene.name == "Map") {
				GlobalState.Get<UnityCore.Service.Event.IEventService>().Dispatch(new TutorialProgressEvent(TutorialTrigger.SagaMap));
			}
		}

		[Serializable]
		public struct EventTriggerMapping
		{

			public string eventName;

			public TutorialTrigger trigger;
		}
	}
}
