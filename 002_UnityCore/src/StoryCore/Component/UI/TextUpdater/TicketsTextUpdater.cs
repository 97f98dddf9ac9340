/*
 * Shows the player's tickets, switching to a regeneration countdown while the count is zero. After
 * the base sets Target, Initialize picks the mode from the current quantity and subscribes to
 * TicketsChangedEvent, and each event recomputes the mode. UpdateFromTarget writes either the
 * countdown or the built string. OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityCore.UI.Text;
using UnityCore.Utilities;
using StoryCore.State;
using UnityCore.Service.Event;
using UnityCore.Model;
using UnityCore;
using UnityCore.Event;
using System;

namespace StoryCore.Component.UI.TextUpdater
{
	// ------------------------------------------------------------------------
	/// Component of the tickets text that binds to the Tickets observable
	// ------------------------------------------------------------------------
	public class TicketsTextUpdater : SCUserStateTextUpdater
	{
		protected override Observable InitialTarget {
			get { return this.User.purchasables.tickets; }
		}

		protected override void Initialize()
		{
            base.Initialize();
			// Target must already be set by base.Initialize, since it is cast to Tickets here.
			this.UpdateTimerState((this.Target as Tickets).quantity == 0);
			GlobalState.Get<IEventService>().AddEventHandler<TicketsChangedEvent>(this.OnTicketsChanged);
		}

		protected override void UpdateFromTarget(Observable target)
		{
			if (target != null)
			{
				this.text.text = this.displayTimer ? GetRemainingTime() : BuildString();
			}
		}

		/// <summary>
		/// The handler goes with this text, so a destroyed text is not updated.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			GlobalState.Get<IEventService>().RemoveEventHandler<TicketsChangedEvent>(this.OnTicketsChanged);
		}

		private void OnTicketsChanged(TicketsChangedEvent gameEvent)
		{
			this.UpdateTimerState(gameEvent.current == 0);
		}

		private void UpdateTimerState(bool shouldDisplay)
		{
			// Text is refreshed only when the mode flips, so repeated events with the same zero or
			// non-zero state change nothing here.
			if (this.displayTimer != shouldDisplay)
			{
				this.displayTimer = shouldDisplay;
				this.UpdateFromTarget(this.Target);
			}
		}

		private string GetRemainingTime()
		{
			var tickets = this.Target as Tickets;
			var timeSpan = TimeSpan.FromSeconds(tickets.secondsUntilNextRegen);
			// Uses TotalHours so large values are not wrapped: 3725 seconds gives 1:02:05, 90000
			// seconds gives 25:00:00, and 125 seconds gives 02:05.
			var hours = timeSpan.TotalHours;

			string result = string.Empty;
			if (hours >= 1)
			{
				result = string.Format("{0}:{1:D2}:{2:D2}", (int)hours, timeSpan.Minutes, timeSpan.Seconds);
			}
			else
			{
				result = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
			}
			return result;
		}

		/// <summary>
		/// False until UpdateTimerState first sets it; true means the countdown is shown instead of
		/// the count.
		/// </summary>
		private bool displayTimer;
	}
}
