/*
 * Creates rewards by type name and applies a reward type with a count.
 */
namespace UnityCore.Service.Reward
{
    public interface IRewardService : ISharedService
    {
        IReward Create(string rewardType);

        void Apply(string rewardType, int count);
    }
}
