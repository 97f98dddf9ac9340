/*
 * An asset source that can also get bundles, load them at once or asynchronously, and release
 * them.
 */
using UnityEngine;

namespace UnityCore.Service.Asset.Source
{
    public interface IAssetBundleSource : IAssetSource
    {
		AssetBundle GetBundle(string name);
		void LoadBundle(string name);
        void LoadBundleAsync(string name);
        void ReleaseBundle(string name);
	}
}
