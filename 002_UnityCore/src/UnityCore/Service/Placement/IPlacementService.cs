/*
 * Keeps a collection of placements and handles placement requests.
 */
namespace UnityCore.Service.Placement
{
	public interface IPlacementService : ISharedService
    {
		void Add(IPlacement placement);

		void Remove(IPlacement placement);

        void Request(PlacementRequest request);
    }
}
