/*
 * Runs an IMutateOverTime object on a coroutine: Prepare once, then Mutate each frame with the
 * accumulated time, then Complete one frame after time passes the duration.
 */
using System;
using System.Collections;
using UnityCore.Utilities.Mutation;
using UnityEngine;

namespace UnityCore.Utilities {
	public sealed class Mutate {
		public static void OverTime(Single duration, IMutateOverTime overTimeActions) {
			GlobalState.RunCoroutine(MutateOverTime(duration, overTimeActions));
		}

		private static IEnumerator MutateOverTime(Single duration, IMutateOverTime overTimeActions) {
			var elapsedTime = 0f;
			overTimeActions.Prepare();
			// The last Mutate sees time past the duration: with duration 0.05 and 0.02-second
			// frames, the calls get 0.02, 0.04 and 0.06.
			while (elapsedTime <= duration) {
				yield return null;
				elapsedTime += Time.deltaTime;
				overTimeActions.Mutate(elapsedTime, duration);
			}

			yield return null;
			overTimeActions.Complete();
		}
	}
}
