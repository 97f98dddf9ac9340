/*
 * Analytics event property that exposes a social referrer string.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
	public interface ISocialReferrerEvent
	{
		string SocialReferrer { get; }
	}
}
