/*
 * Component that relays Unity's Update, LateUpdate and FixedUpdate calls to matching events, so
 * plain objects can subscribe to frame ticks.
 */
using System;
using UnityEngine;

namespace UnityCore.Service.Update {

	public sealed class UpdateDispatcherProxy:
		UnityCoreBehaviour {

		public event Action OnUpdate;
		public event Action OnLateUpdate;
		public event Action OnFixedUpdate;

		public UpdateDispatcherProxy() {
		}

		private void Update()
		{
			Trigger (OnUpdate);
		}

		private void LateUpdate()
		{
			Trigger (OnLateUpdate);
		}

		private void FixedUpdate()
		{
			Trigger (OnFixedUpdate);
		}

		private void Trigger(Action action)
		{
			// An event with no subscribers is null, so it is skipped.
			if (action != null) {
				action ();
			}
		}
	}
}
