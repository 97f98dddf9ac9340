using System.Collections.Generic;

namespace UnityCore.Service.Asset.Source
{
	/// <summary>
	/// Aggregates multiple asset manifests.
	/// </summary>
	public class ManifestAggregator
	{
		readonly List<AssetManifest> manifests = new List<AssetManifest>();
		readonly Dictionary<string, AssetManifest.BundleManifest> bundleMap = new Dictionary<string, AssetManifest.BundleManifest>();
		readonly Dictionary<string, AssetManifest.BundleManifest> assetMap = new Dictionary<string, AssetManifest.BundleManifest>();

		/// <summary>
		/// Add the specified manifest to the aggregation.  Further bundle and
		/// asset searches will find results in this manifest.  Call Rebuild
		/// after to force the manifest to be included.
		/// </summary>
		/// <param name="manifest">Manifest.</param>
		public void Add(AssetManifest manifest)
		{
			if (!manifests.Contains(manifest))
			{
				manifests.Add(manifest);
			}
		}

		/// <summary>
		/// Removes the specified manifest from the aggregation.  Further
		/// bundle and asset searches will not find results in this manifest.
		/// Call Rebuild after to ensure that searches no longer include the
		/// manifest.
		/// </summary>
		/// <param name="manifest">Manifest.</param>
		public void Remove(AssetManifest manifest)
		{
			manifests.Remove(manifest);
		}

		/// <summary>
		/// Replaces the manifest instance to account for new bundle mappings.
		/// </summary>
		/// <param name="original">The original manifest to remove.</param>
		/// <param name="replacement">The new manifest.</param>
		public void Replace(AssetManifest original, AssetManifest replacement)
		{
			if (manifests.Contains(original))
			{
				var index = manifests.IndexOf(original);
				manifests[index] = replacement;
			}
			else
			{
				Add(replacement);
			}
		}

		/// <summary>
		/// Rebuilds the bundle and asset mappings based on the list
		/// order of the manifests.
		/// </summary>
		public void Rebuild()
		{
			bundleMap.Clear();
			assetMap.Clear();
			// Later manifests overwrite entries from earlier ones, so list order decides which
			// manifest wins for a duplicate bundle or asset name.
			foreach (var manifest in manifests)
			{
				foreach (var bundle in manifest.Bundles.Values)
				{
					InsertBundle(bundleMap, bundle);
				}
			}
		}

		/// <summary>
		/// Finds an asset bundle by name, or null if it didn't exist in any
		/// manifest.
		/// </summary>
		/// <returns>The bundle.</returns>
		public AssetManifest.BundleManifest FindBundle(string bundleName)
		{
			return bundleMap.ContainsKey(bundleName) ? bundleMap[bundleName] : null;
		}

		/// <summary>
		/// Finds the bundle manifest that contains the asset specified, or
		/// null if no bundles did.
		/// </summary>
		/// <returns>The bundle for asset.</returns>
		/// <param name="assetName">Asset name.</param>
		public AssetManifest.BundleManifest FindBundleForAsset(string assetName)
		{
			return assetMap.ContainsKey(assetName) ? assetMap[assetName] : null;
		}

		/// <summary>
		/// Insert a bundle into the internal mapping.  Exposing this
		/// so that it can be easily overriden by future implementations
		/// if manifests need to work differently than normal.
		/// </summary>
		/// <param name="bundle">Bundle.</param>
		protected virtual void InsertBundle(Dictionary<string, AssetManifest.BundleManifest> bundleMap, AssetManifest.BundleManifest bundle)
		{
			// The asset map is written directly to the field; only the bundle map comes in as a
			// parameter.
			bundleMap[bundle.Name] = bundle;
			foreach (var asset in bundle.Assets)
			{
				assetMap[asset] = bundle;
			}
		}
	} // class ManifestAggregator
} // namespace UnityCore.Service.Asset.Source
