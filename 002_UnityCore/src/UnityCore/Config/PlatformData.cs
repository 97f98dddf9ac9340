using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace UnityCore.Config
{
    /// <summary>
    /// It describes each platform format&constrains.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [CreateAssetMenu(menuName = "GS/PlatformData")]
    public class PlatformData : ScriptableObject
    {
        /// <summary>
        /// Indicates which applicationId(bundle or package name) will be used.
        /// </summary>
        [JsonProperty]
        public string appId;

        /// <summary>
        /// Indicates the store to be used.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public StoreType store;

        /// <summary>
        /// Indicates the OS version to be used.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public OSVersion osVersion;

        /// <summary>
        /// Indicates the platform.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public Platform platform;
    }
}
