/*
 * Tags a reward class with the string key RewardFactory uses to create it; one per target.
 */
using System;
using UnityCore.Utilities.Factory;

namespace UnityCore.Service.Reward {
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class RewardAttribute : Attribute {
    public RewardAttribute(string rewardType) {
        RewardType = rewardType;
    }

    public string RewardType { get; private set; }
}
}
