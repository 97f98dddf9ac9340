/*
 * Reward registered as "Gems" that adds to the user's gem balance through PurchasableReward.Apply
 * and plays the gems-added sound before the success popup.
 */
using UnityCore.Service.Reward;
using UnityCore.State;

namespace StoryCore.State
{
    [Reward("Gems")]
    public class GemReward : PurchasableReward
    {
        public GemReward() : base() { }

        protected override IQuantityStateHandler PurchasableType
        {
            get { return Purchasables.gems; }
        }

        protected override void PlayRewardSound()
        {
            UnityCore.Service.Sound.PlaySoundEvent.Dispatch(StoryCore.Service.Sound.SCSoundType.GEMS_ADDED);
        }
    }
}
