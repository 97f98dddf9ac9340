/*
 * Placement events that carry a placement type id. The request event is sent before a placement is
 * looked up, and the response event carries whether one was found.
 */
namespace UnityCore.Service.Placement.Events
{
	public abstract class PlacementEvent : UnityCore.Event.IGameEvent
	{
		public PlacementEvent(int type)
		{
			Type = type;
		}

		public int Type { get; private set; }
	}

	public class PlacementRequestEvent : PlacementEvent
	{
		public PlacementRequestEvent(int type): base(type)
		{ }
	}

	public class PlacementResponseEvent : PlacementEvent
	{
		public PlacementResponseEvent(int type, bool result): base(type)
		{
			Result = result;
		}

		public bool Result { get; private set; }
	}
}
