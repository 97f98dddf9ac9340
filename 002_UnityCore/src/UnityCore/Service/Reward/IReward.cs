/*
 * A reward that is applied with an integer count.
 */
namespace UnityCore.Service.Reward
{
    public interface IReward
    {
        void Apply(int count);
    }
}
