/*
 * Scene component whose Request method sends a placement request with the serialized id. It
 * forwards success or failure to the UnityEvents wired up in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Service.Placement
{
	public class RequestPlacement : UnityCoreBehaviour
	{
		[SerializeField]
		private int id = default(int);

		[SerializeField]
		private UnityEvent onSuccess = default(UnityEvent);

		[SerializeField]
		private UnityEvent onFailure = default(UnityEvent);

		public void Request()
		{
			IPlacementService placementService = GlobalState.Get<IPlacementService>();

			PlacementRequest request = new PlacementRequest(id);
			request.OnSuccess = onSuccess.Invoke;
			request.OnFailure = onFailure.Invoke;

			placementService.Request(request);
		}
	}
}
