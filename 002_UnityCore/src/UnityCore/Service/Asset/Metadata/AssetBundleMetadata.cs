/*
 * ScriptableObject, creatable from the editor menu, that stores a bundle's metadata values and
 * exposes each flag read-only.
 */
namespace UnityCore.Service.Asset.Metadata
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "UC/AssetBundleMetadata")]
    public class AssetBundleMetadata : ScriptableObject
    {
        [SerializeField]
        private AssetBundleMetadataValues values;

        /// <summary>
        /// The flag properties below read from this same object, so an asset whose values are null
        /// would throw on access.
        /// </summary>
        public AssetBundleMetadataValues Values
        {
            get
            {
                return this.values;
            }
        }

        public bool IncludeInBuild
        {
            get
            {
                return this.values.IncludeInBuild;
            }
        }

        public bool IsVersionIndependent
        {
            get
            {
                return this.values.IsVersionIndependent;
            }
        }

        public bool IsOnDemandOnly
        {
            get
            {
                return this.values.IsOnDemandOnly;
            }
        }
    }
}
