/*
 * Analytics event property that exposes a currency string.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
	public interface ICurrencyEvent
	{
		string Currency { get; }
	}
}
