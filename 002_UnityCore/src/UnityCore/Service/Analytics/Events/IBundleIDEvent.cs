/*
 * Analytics event property that exposes a bundle id string.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
	public interface IBundleIDEvent
	{
		string BundleID { get; }
	}
}
