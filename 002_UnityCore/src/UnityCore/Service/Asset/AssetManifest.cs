/*
 * Maps bundle names to bundle entries, each holding dependencies, asset names, a file hash and
 * metadata. Short JSON keys keep the serialized manifest small.
 */
namespace UnityCore.Service.Asset
{
    using Metadata;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class AssetManifest
    {
        public sealed class BundleManifest
        {
            public BundleManifest() { }

            public BundleManifest(string name, IEnumerable<string> dependencies, IEnumerable<string> assets)
            {
                this.Name = name;
                this.Dependencies = dependencies.ToArray();
                this.Assets = assets.ToList();
            }

            [JsonProperty("n")]
            public string Name { get; private set; }

            [JsonProperty("d")]
            public string[] Dependencies { get; private set; }

            [JsonProperty("a")]
            public List<string> Assets { get; private set; }

            [JsonProperty("f")]
            public string FileHash { get; private set; }

            [JsonProperty("m")]
            public AssetBundleMetadataValues Metadata { get; set; }
        }

        /// <summary>
        /// Creates an empty manifest with no bundles.
        /// </summary>
        public AssetManifest() : this(new BundleManifest[0]) { }

        public AssetManifest(IEnumerable<BundleManifest> bundles)
        {
            // ToDictionary throws if two bundles share a name or a name is null.
            this.Bundles = bundles.ToDictionary(bundle => bundle.Name);
        }

        [JsonProperty("v")]
        public int Version { get; private set; }

        [JsonProperty("b")]
        public Dictionary<string, BundleManifest> Bundles { get; private set; }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown name instead of
        /// returning null.
        /// </summary>
        public BundleManifest GetBundleByName(string name)
        {
            return this.Bundles[name];
        }
    }
}
