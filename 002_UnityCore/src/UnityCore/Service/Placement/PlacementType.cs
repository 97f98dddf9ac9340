/*
 * Integer placement ids, used as the request id and the id on placement events.
 */
namespace UnityCore.Service.Placement
{
	public class PlacementType
	{
		public const int ENTER_HUB = 1;
		public const int LEVEL_UNLOCK = 2;
		public const int LEVEL_START = 3;
		public const int LEVEL_END = 4;
		public const int HARD_CURRENCY_SPENT = 5;
		public const int SOFT_CURRENCY_SPENT = 6;
	}
}
