/*
 * Checks internet access on a coroutine and reports the result through a callback. The callback
 * gets the request's error text, which Unity leaves null on success, or DEFAULT_ERROR when the
 * device reports no network or the request does not finish in time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityCore.Utilities {
	public static class Network {
		private const String TEST_URL = "http://cache.connectivity.example/crossdomain.xml?c={0}";
		private const String DEFAULT_ERROR = "NetworkReachability.NotReachable";
		private const Single TIME_OUT = 2.0f;

		public static void TestConnection(Action<String> callback) {
			GlobalState.RunCoroutine(TestConnectivity(callback));
		}

		private static IEnumerator TestConnectivity(Action<String> callback) {
			var error = String.Empty;

			if (Application.internetReachability != NetworkReachability.NotReachable) {
				// Try to connect to a CDN
				var testWWW = new WWW(String.Format(TEST_URL, Guid.NewGuid()));
				var timeSpent = 0f;
				// Polls once per frame for up to TIME_OUT seconds of frame time; the request is
				// disposed below whether it finished or not.
				while (!testWWW.isDone && timeSpent <= TIME_OUT) {
					timeSpent += Time.deltaTime;
					yield return null;
				}

				error = testWWW.isDone ? testWWW.error : DEFAULT_ERROR;

				testWWW.Dispose();
			} else {
				error = DEFAULT_ERROR;
			}

			callback(error);
		}
	}
}
