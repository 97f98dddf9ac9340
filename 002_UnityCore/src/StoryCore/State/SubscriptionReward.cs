/*
 * Reward registered under the name "Subscription". If the user is not yet subscribed, it asks the
 * store service to refresh the subscription status, then shows a high-priority popup if the user
 * now counts as subscribed.
 */
using StoryCore.Model;
using StoryCore.State;

using UnityCore;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Popup;
using UnityCore.Service.Reward;
using UnityCore.Service.Store;

using UnityEngine;

namespace StoryCore.State {
    [Reward("Subscription")]
    public class SubscriptionReward : IReward {
        public SubscriptionReward() {
            
        }

        public void Apply(int count) {
            IUserStateService userStateService = GlobalState.Get<IUserStateService>();
            
            if (!userStateService.subscribed) {
                GlobalState.Get<IStoreService>().UpdateSubscriptionStatus();
                // On debug builds with fakePurchasesOnDebugBuild set, the flag is forced true,
                // which leads straight into the popup below.
                if (Debug.isDebugBuild && UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild) {
                    userStateService.subscribed = true;
                }

                if (userStateService.subscribed) {
                    PopupHelper.EnqueueGenericPopup("Subscribed!", 
                        "Congratulations! Your subscription has been activated.",
                        PopupPriority.High);
                }
            }
        }
    }
}
