/*
 * A tutorial reward that is applied with an integer count.
 */
namespace UnityCore.Service.Tutorial
{
    public interface ITutorialReward
    {
        void Apply(int count);
    }
}
