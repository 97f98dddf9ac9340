/*
 * Base for event definitions read from JSON, holding an event name and an assembly name.
 */
using Newtonsoft.Json;

namespace UnityCore.Service.Event.Dynamic
{
	public abstract class BaseEventDefinition
	{
		[JsonProperty("event_name")]
		public string EventName { get; private set; }

		[JsonProperty("assembly")]
		public string Assembly { get; private set; }
	} // class BaseEventDefinition
} // namespace UnityCore.Service.Event.Dynamic
