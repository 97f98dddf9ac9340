/*
 * Keeps a ToggleOnStateChange in step with connectivity. It takes its first state from the
 * connection service, then follows start and stop events for the connection blockade, where a stop
 * means connected again.
 */
using UnityCore.Component;
using UnityCore.Service.Event;

namespace UnityCore.Service.Connection
{
	public class ConnectionUpdater : ToggleOnStateChange
	{
		protected override void Initialize()
		{
			ProcessStateChange(GlobalState.Get<IConnectionService>().Connected);

			var eventService = GlobalState.Get<IEventService>();
			// These handlers are added through Persistent so that scene loads keep them, which is
			// why OnDestroy has to remove them itself.
			eventService.Persistent.AddEventHandler<Service.Blockade.StartBlockadeEvent>(OnBlockadeEvent);
			eventService.Persistent.AddEventHandler<Service.Blockade.StopBlockadeEvent>(OnBlockadeEvent);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			var eventService = GlobalState.Get<IEventService>();
			eventService.RemoveEventHandler<Service.Blockade.StartBlockadeEvent>(OnBlockadeEvent);
			eventService.RemoveEventHandler<Service.Blockade.StopBlockadeEvent>(OnBlockadeEvent);
		}

		void OnBlockadeEvent(Service.Blockade.BlockadeEvent gameEvent)
		{
			// Equality rather than a flag test, so an event whose change also includes other types
			// is ignored here.
			if (Service.Blockade.BlockadeType.Connection == gameEvent.Type)
			{
				// A stop event means the connection blockade was lifted, so it passes true, and a
				// start event passes false.
				ProcessNewStateChange(gameEvent is Service.Blockade.StopBlockadeEvent);
			}
		}
	} // class ConnectionUpdater : UnityCore.Component.ToggleOnStateChange
} // namespace UnityCore.Service.Connection
