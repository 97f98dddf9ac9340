/*
 * Reward registered under the name "Tickets" that points PurchasableReward at the
 * Purchasables.tickets quantity handler.
 */
using StoryCore.State;

using UnityCore.Service.Reward;
using UnityCore.State;

namespace StoryCore.State {
    [Reward("Tickets")]
    public class TicketsReward : PurchasableReward
    {
        public TicketsReward()
        {

        }

        protected override IQuantityStateHandler PurchasableType {
            get {
                return Purchasables.tickets;
            }
        }
    }
}
