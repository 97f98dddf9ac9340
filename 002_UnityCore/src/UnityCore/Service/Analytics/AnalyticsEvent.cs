/*
 * One analytics event definition read from JSON: the id sent to the API, whether sending it starts
 * a flush, and the data keys whose values it carries.
 */
using Newtonsoft.Json;
using UnityCore.Service.Event.Dynamic;

namespace UnityCore.Service.Analytics
{
    public sealed class AnalyticsEvent : BaseEventDefinition
    {
        [JsonProperty("id")]
        public string ID { get; private set; }

        [JsonProperty("flush")]
        public bool Flush { get; private set; }

        [JsonProperty("data")]
        public string[] Data { get; private set; }
    }
}
