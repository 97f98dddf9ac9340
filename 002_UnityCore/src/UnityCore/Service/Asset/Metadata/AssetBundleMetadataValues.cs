/*
 * Stores three bundle flags: include in build, version independent, and on-demand only. Unity
 * serializes the private fields, and JSON uses short keys for them. The public getters are
 * JSON-ignored, so each flag is written only once.
 */
namespace UnityCore.Service.Asset.Metadata
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    public sealed class AssetBundleMetadataValues
    {
        /// <summary>
        /// By default a bundle is built in, is tied to a version, and is not on-demand only.
        /// </summary>
        private const bool DEFAULT_INCLUDE_IN_BUILD = true;
        private const bool DEFAULT_IS_VERSION_INDEPENDENT = false;
        private const bool DEFAULT_IS_ON_DEMAND_ONLY = false;

        [SerializeField, JsonProperty("v")]
        private bool isVersionIndependent = DEFAULT_IS_VERSION_INDEPENDENT;

        [SerializeField, JsonProperty("o")]
        private bool isOnDemandOnly = DEFAULT_IS_ON_DEMAND_ONLY;

        [SerializeField, JsonProperty("i")]
        private bool includeInBuild = DEFAULT_INCLUDE_IN_BUILD;

        public AssetBundleMetadataValues() { }

        /// <summary>
        /// Copies all three flags from another instance, which must not be null.
        /// </summary>
        public AssetBundleMetadataValues(AssetBundleMetadataValues values)
        {
            this.includeInBuild = values.includeInBuild;
            this.isVersionIndependent = values.isVersionIndependent;
            this.isOnDemandOnly = values.isOnDemandOnly;
        }

        public AssetBundleMetadataValues(bool includeInBuild, bool isVersionIndependent, bool isOnDemandOnly)
        {
            this.includeInBuild = includeInBuild;
            this.isVersionIndependent = isVersionIndependent;
            this.isOnDemandOnly = isOnDemandOnly;
        }

        [JsonIgnore]
        public bool IncludeInBuild
        {
            get { return this.includeInBuild; }
        }

        [JsonIgnore]
        public bool IsVersionIndependent
        {
            get { return this.isVersionIndependent; }
        }

        [JsonIgnore]
        public bool IsOnDemandOnly
        {
            get { return this.isOnDemandOnly; }
        }
    }
}
