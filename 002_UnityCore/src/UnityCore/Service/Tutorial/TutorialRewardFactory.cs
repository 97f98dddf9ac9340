/*
 * Maps item type names to reward objects. RegisterReward stores a reward under a name, replacing
 * any earlier one with that name, and Create returns the registered reward.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Service.Tutorial {
	public sealed class TutorialRewardFactory {

		private readonly Dictionary<string, ITutorialReward> rewards = new Dictionary<string, ITutorialReward>();
		private readonly ITutorialReward defaultReward = new NullReward();

		public TutorialRewardFactory() {
		}

		public void RegisterReward(string name, ITutorialReward reward) {
			rewards[name] = reward;
		}

		public ITutorialReward Create(string itemType) {
			// A name with no registration gets the single shared NullReward instance.
			ITutorialReward reward = defaultReward;
			if (rewards.ContainsKey(itemType)) {
				reward = rewards[itemType];
			}
			return reward;
		}
	}
}
