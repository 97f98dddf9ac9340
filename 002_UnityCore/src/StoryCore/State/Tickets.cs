/*
 * Tracks a ticket count that regenerates toward a configured softcap. While the count is below the
 * cap, one batch is due every SecondsPerRegen seconds, measured from lastTimeTicketAwarded.
 * Assigning quantity clamps the value at zero, dispatches TicketsChangedEvent and starts
 * RegenOverTime. That coroutine ticks listeners every second until a batch is due, then adds the
 * batch through the same setter, which chains the next loop. Regen catches up on time spent away
 * by paying out all whole elapsed intervals at once.
 */
using StoryCore.Model;

using UnityCore;
using UnityCore.Model;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.State;
using UnityCore.Utilities;

using UnityEngine;

namespace StoryCore.State {
    public class Tickets : StateHandler, IQuantityStateHandler {
        /// <summary>
        /// Set while a RegenOverTime countdown is running, so any further start returns at once and
        /// only one loop runs.
        /// </summary>
        private bool regenerating;

        private const string QUANTITY = "quantity";
        private const string LAST_TIME_TICKET_AWARDED = "lastTimeTicketAwarded";

        public Tickets() {
            
        }
        
        public override string Key {
            get {
                return "tickets";
            }
        }

        public long Softcap {
            get {
                return UnityCoreConfig.Get<SCGameConfig>().purchasables.ticketSoftcap;
            }
        }
        
        public long SecondsPerRegen {
            get {
                return UnityCoreConfig.Get<SCGameConfig>().purchasables.secondsPerRegen;
            }
        }
        
        public long TicketsPerRegen {
            get {
                return UnityCoreConfig.Get<SCGameConfig>().purchasables.ticketsPerRegen;
            }
        }

        public long quantity {
            get {
                return GetValue<long>(QUANTITY, UnityCoreConfig.Get<SCGameConfig>().purchasables.initialTickets);
            }

            set {
                long previous = quantity;
                long current = System.Math.Max(value, 0L);
                
                // The clock restarts on any gain, or whenever the count was already at or above
                // the softcap. For example, spending from 10 with a softcap of 10 stamps the time
                // as now, so the first regen waits a full interval.
                if (current > previous || previous >= Softcap) {
                    lastTimeTicketAwarded = DateTime.GetUnixTime();
                }

                SetValue(QUANTITY, current);
                GlobalState.Get<IEventService>().Dispatch<TicketsChangedEvent>(new TicketsChangedEvent(previous, current));
                GlobalState.RunCoroutine(RegenOverTime());
            }
        }

        public long lastTimeTicketAwarded {
            get {
                return GetValue<long>(LAST_TIME_TICKET_AWARDED, 0L);
            }

            private set {
                state[LAST_TIME_TICKET_AWARDED] = value;
            }
        }
        
        public long secondsUntilNextRegen {
            get {
                // A result of -1 means nothing is pending because the count is at or above the
                // softcap. Otherwise the wait is clamped to 0 once it is overdue.
                long secondsUntilRegen = -1L;
                if (quantity < Softcap) {
                    long nextLastTimeAwarded = lastTimeTicketAwarded + SecondsPerRegen;
                    secondsUntilRegen = System.Math.Max(0, nextLastTimeAwarded - DateTime.GetUnixTime());
                }
                return secondsUntilRegen;
            }
        }
        
        public void Regen() {
            long secondsPassedSinceLastTicket = DateTime.GetUnixTime() - lastTimeTicketAwarded;
            // Integer division keeps only whole intervals. With 250 s elapsed and 100 s per regen,
            // this gives 2 batches. The clock then moves forward 200 s, and the leftover 50 s
            // carries over.
            long ticketsToGenerate = secondsPassedSinceLastTicket / SecondsPerRegen;
            long clampedTicketValue = GetClampedTicketValue(ticketsToGenerate * TicketsPerRegen);
                           
            if (clampedTicketValue > 0) {
                lastTimeTicketAwarded += ticketsToGenerate * SecondsPerRegen;
                // SetValue is used here instead of the quantity setter, so no TicketsChangedEvent
                // is sent and the clock is not reset to now.
                SetValue(QUANTITY, quantity + clampedTicketValue);
                SendRegenAnalytics(clampedTicketValue);
            }

            GlobalState.RunCoroutine(RegenOverTime());
        }

        private System.Collections.IEnumerator RegenOverTime() {
            if (!regenerating && quantity < Softcap) {
                regenerating = true;
                while (secondsUntilNextRegen > 0) {
                    yield return new WaitForSeconds(1f);
                    NotifyListeners();
                }

                regenerating = false;
                if (quantity < Softcap) {
                    // Goes through the setter, which resets the clock, dispatches the change
                    // event and starts the next loop.
                    long regenerated = GetClampedTicketValue(TicketsPerRegen);
                    quantity += regenerated;
                    SendRegenAnalytics(regenerated);
                }
            }
        }

        private long GetClampedTicketValue(long possibleTickets) {
            // Limits the gain to the range 0 to Softcap minus quantity. With a softcap of 10, a
            // quantity of 8 and 3 possible tickets, the result is 2. If the quantity is above the
            // softcap, the result is negative.
            return System.Math.Min(System.Math.Max(possibleTickets, 0L), Softcap - quantity);
        }

        private void SendRegenAnalytics(long amount) {
            IEventService eventService = GlobalState.Get<IEventService>();
            RewardReceivedEvent rewardEvent = new RewardReceivedEvent();
            rewardEvent.ItemID = "tickets_refill";
            rewardEvent.Amount = amount;
            eventService.Dispatch(rewardEvent);
        }
    }
}
