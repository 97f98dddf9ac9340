/*
 * Builds a bundle's URL as {contentDownloadURL}/v{app version}/{platform}/{name}_{hash}.
 */
using UnityCore.Model;

namespace UnityCore.Service.Asset.Source
{
	public class AssetBundlePathBuilder
	{
		public AssetBundlePathBuilder() { }

		public virtual string CreateBundleURL(AssetManifest.BundleManifest bundleManifest)
		{
			// Every platform except the iPhone player uses the android folder.
			string path = UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer ? "android" : "ios";
			return string.Format("{0}/v{1}/{2}/{3}_{4}",
				UnityCoreConfig.Get().asset.contentDownloadURL,
				UnityEngine.Application.version, path, bundleManifest.Name, bundleManifest.FileHash);
		}
	}
}
