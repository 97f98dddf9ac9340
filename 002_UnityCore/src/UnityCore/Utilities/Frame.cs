using System;
using System.Collections;
using UnityEngine;

namespace UnityCore.Utilities {
	/// <summary>
	/// Runs an action later, on GlobalState's coroutine host, so it keeps running across scene
	/// loads and stops only when GlobalState is destroyed.
	/// </summary>
	public static class Frame {
		public static void OnNextFrame(Action action) {
			GlobalState.RunCoroutine(RunOnNextFrame(action));
		}

		/// <summary>
		/// After this frame's updates and rendering, before the next frame starts.
		/// </summary>
		public static void AtEndOfFrame(Action action) {
			GlobalState.RunCoroutine(RunAtEndOfFrame(action));
		}

		public static void AfterDelay(float seconds, Action action) {
			GlobalState.RunCoroutine(RunAfterDelay(seconds, action));
		}

		/// <summary>
		/// For callers that run it on their own behaviour, so it stops with them.
		/// </summary>
		public static IEnumerator RunAfterDelay(float seconds, Action action) {
			yield return new WaitForSeconds(seconds);
			action();
		}

		private static IEnumerator RunOnNextFrame(Action action) {
			yield return null;
			action();
		}

		private static IEnumerator RunAtEndOfFrame(Action action) {
			yield return new WaitForEndOfFrame();
			action();
		}
	}
}
