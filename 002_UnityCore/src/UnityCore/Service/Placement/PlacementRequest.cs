/*
 * Holds a placement id, a reward, and optional success and failure callbacks. Succeed and Fail run
 * the matching callback and do nothing when it is null.
 */
using System;
using UnityCore.Service.Reward;

namespace UnityCore.Service.Placement
{
	public sealed class PlacementRequest
	{
		public PlacementRequest(int id)
		{
			ID = id;
		}

		public Action OnSuccess { get; set; }

		public Action OnFailure { get; set; }

		public IReward Reward { get; set; }

		public int ID { get; private set; }

		public void Succeed()
		{
			Invoke(OnSuccess);
		}

		public void Fail()
		{
			Invoke(OnFailure);
		}

		private void Invoke(Action action)
		{
			if (action != null)
			{
				action();
			}
		}
	}
}
