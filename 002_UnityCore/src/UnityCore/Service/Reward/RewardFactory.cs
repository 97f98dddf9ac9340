/*
 * Creates rewards by string key from classes tagged with RewardAttribute and applies them when
 * purchases succeed. The handler registered in Initialize applies the purchased item's own reward
 * first, then each bundled item's reward. Only the bundled items are announced with a
 * RewardReceivedEvent.
 */
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.Service.Store;
using UnityCore.Utilities.Factory;

namespace UnityCore.Service.Reward {
public class RewardFactory : AttributeDrivenFactory<IReward, RewardAttribute, string>,
    IRewardService {
    public RewardFactory() {
    }

    public void Apply(string rewardType, int count) {
        var reward = Create(rewardType);

        // When Create returns null the reward is skipped without error.
        if(reward != null) {
            reward.Apply(count);
        }
    }

    public void Initialize() {
        GlobalState.Get<IEventService>().Persistent.AddEventHandler<PurchaseSuccessEvent>(OnPurchaseSuccessEvent);
    }
    
    private void OnPurchaseSuccessEvent(PurchaseSuccessEvent gameEvent) {
        var storeItem = gameEvent.storeItem;
        
        Apply(storeItem.type, storeItem.quantity);

        foreach(var item in storeItem.bundledItems) {
            Apply(item.type, item.quantity);

            GlobalState.Get<IEventService>()
                       .Dispatch(new RewardReceivedEvent()
                           { ItemID = item.type, Amount = item.quantity, BundleID = storeItem.bundleID });
        }
    }

    IReward IRewardService.Create(string rewardType) {
        return Create(rewardType);
    }

    /// <summary>
    /// Makes each class's RewardType the lookup key for Create.
    /// </summary>
    protected override string GetKeyFromAttribute(RewardAttribute attribute) {
        return attribute.RewardType;
    }
}
}
