/*
 * Supplies named analytics values, filtered by value name and by the game event's Type.
 */
using UnityCore.Event;
using System;

namespace UnityCore.Service.Analytics
{
	public interface IAnalyticsDataSource
	{
		bool Provides(string name);

		bool AcceptsEvent(Type gameEventType);

		object GetValue(string name, IGameEvent gameEvent);
	}
}
