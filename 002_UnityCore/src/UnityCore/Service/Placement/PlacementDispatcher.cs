/*
 * Keeps a list of placements and answers each request with the first one that reports itself
 * available for the request's id. Request dispatches a request event, runs the request's success
 * or failure callback, shows the placement it found, and then dispatches a response event with the
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityCore.Service.Placement.Events;

namespace UnityCore.Service.Placement
{
	public class PlacementDispatcher : IPlacementService, ISharedService
	{
		private List<IPlacement> placements = new List<IPlacement>();

		public PlacementDispatcher()
		{ }

		public void Initialize()
		{ }

		public void Request(PlacementRequest request)
		{
			Event.IEventService eventService = GlobalState.Get<Event.IEventService>();
			eventService.Dispatch(new PlacementRequestEvent(request.ID));

			IPlacement placement;
			bool result = TryGetPlacement(request.ID, out placement);

			if (result)
			{
				// Succeed runs before Show, so the success callback runs before the placement is
				// shown.
				request.Succeed();
				placement.Show(request.ID);
			}
			else
			{
				request.Fail();
			}

			eventService.Dispatch(new PlacementResponseEvent(request.ID, result));
		}

		public void Add(IPlacement placement)
		{
			// Duplicates are ignored, so the same placement is never checked twice in one lookup.
			if (!placements.Contains(placement))
			{
				placements.Add(placement);
			}
		}

		public void Remove(IPlacement placement)
		{
			placements.Remove(placement);
		}

		private bool TryGetPlacement(int id, out IPlacement validPlacement)
		{
			// The order in which placements were added decides which one wins when several are
			// available for the same id.
			validPlacement = placements.FirstOrDefault((placement) => placement.IsAvailable(id));
			return validPlacement != null;
		}
	}
}
