/*
 * Tutorial reward whose Apply ignores the count and does nothing.
 */
using UnityEngine;

namespace UnityCore.Service.Tutorial {
	public sealed class NullReward :
		ITutorialReward {

		public NullReward() {
		}

		public void Apply(int count) {
		}
	}
}
