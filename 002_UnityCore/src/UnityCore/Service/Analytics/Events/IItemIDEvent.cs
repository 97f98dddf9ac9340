/*
 * Analytics event property that exposes an item id string.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
	public interface IItemIDEvent
	{
		string ItemID { get; }
	}
}
