/*
 * Base class for rewards that raise a purchasable balance. Apply adds count to the quantity chosen
 * by the subclass. Only when the concrete type carries a RewardAttribute does it play the sound
 * and queue a high-priority popup; for example, Apply(50) on GemReward shows "You've just received
 * 50 Gems!".
 */
using UnityCore.Model;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Reward;
using UnityCore.State;
using UnityCore.Utilities;

namespace StoryCore.State
{
    public abstract class PurchasableReward : UnityCore.Service.Reward.IReward
    {
        protected Purchasables Purchasables
        {
            get { return (UnityCore.GlobalState.Get<ISCUserStateService>() as SCUser).purchasables; }
        }

        protected abstract IQuantityStateHandler PurchasableType { get; }

        public void Apply(int count)
        {
            PurchasableType.quantity += count;

            var attribute = Attribute.GetCustom<RewardAttribute>(GetType());
            if(attribute != null)
            {
                PlayRewardSound();
                ShowPopup(attribute.RewardType, count);
            }
        }

        protected virtual void PlayRewardSound()
        {

        }

        void ShowPopup(string rewardType, int quantity)
        {
            PopupHelper.EnqueueGenericPopup("Success!", string.Format("You've just received {0} {1}!", quantity.ToString(), rewardType), PopupPriority.High);
        }
    }
}
