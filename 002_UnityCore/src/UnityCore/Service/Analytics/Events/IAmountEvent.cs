/*
 * Analytics event property that exposes a long amount.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
	public interface IAmountEvent
	{
		long Amount { get; }
	}
}
