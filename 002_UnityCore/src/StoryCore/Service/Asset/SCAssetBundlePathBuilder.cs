using UnityCore.Model;
using UnityEngine;

namespace StoryCore.Service.Asset
{
	/// <summary>
	/// Builds the URLs of content files that sit beside the asset bundles on the content server.
	/// </summary>
	public static class SCAssetBundlePathBuilder
	{
		/// <summary>
		/// Same layout as AssetBundlePathBuilder's bundle URLs, with the file name in place of
		/// "name_hash": e.g. "{contentDownloadURL}/v1.2/android/StoryManifest-3.json".
		/// </summary>
		public static string GetURLFromFile(string filename)
		{
			string path = Application.platform != RuntimePlatform.IPhonePlayer ? "android" : "ios";
			return string.Format("{0}/v{1}/{2}/{3}",
				UnityCoreConfig.Get().asset.contentDownloadURL,
				Application.version, path, filename);
		}
	}
}
