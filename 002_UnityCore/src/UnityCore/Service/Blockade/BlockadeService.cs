/*
 * Keeps the set of active blockades and their combined BlockadeType flags, and dispatches a pooled
 * start or stop event carrying only the flags that actually changed.
 */
using System.Collections.Generic;
using UnityCore.Service.Event;

namespace UnityCore.Service.Blockade
{
	public class BlockadeService : IBlockadeService
	{
		readonly HashSet<IBlockade> blockades = new HashSet<IBlockade>();

		public BlockadeType CurrentBlockades { get; private set; }

		public void Initialize()
		{ }

		public void Add(IBlockade blockade)
		{
			var previous = CurrentBlockades;
			// The set ignores a blockade that was already added, so a duplicate Add raises no
			// event.
			if (blockades.Add(blockade))
			{
				UpdateAndDispatchEvent<StartBlockadeEvent>(previous);
			}
		}

		public void Remove(IBlockade blockade)
		{
			var previous = CurrentBlockades;
			if (blockades.Remove(blockade))
			{
				UpdateAndDispatchEvent<StopBlockadeEvent>(previous);
			}
		}

		public bool IsBlocked(BlockadeType type)
		{
			return (CurrentBlockades & type) != BlockadeType.None;
		}

		void UpdateAndDispatchEvent<EventType>(BlockadeType previous) where EventType : BlockadeEvent
		{
			UpdateCurrentBlockades();
			// XOR leaves only the flags that changed: with two Connection blockades, removing one
			// leaves Connection set, so the difference is None and no StopBlockadeEvent is sent.
			var difference = previous ^ CurrentBlockades;
			if (difference != BlockadeType.None)
			{
				var eventService = GlobalState.Get<IEventService>();
				var blockadeEvent = eventService.GetPooledEvent<EventType>();
				blockadeEvent.Type = difference;
				eventService.DispatchPooled(blockadeEvent);
			}
		}

		void UpdateCurrentBlockades()
		{
			var aggregation = BlockadeType.None;
			foreach (var blockade in blockades)
			{
				aggregation |= blockade.BlockadeType;
			}
			CurrentBlockades = aggregation;
		}
	} // class BlockadeService
} // namespace UnityCore.Service.Blockade
