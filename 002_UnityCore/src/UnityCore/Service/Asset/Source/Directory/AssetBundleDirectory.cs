/*
 * Maps each tracked bundle name to its file hash under BasePath; subclasses fill the map and
 * define Refresh and Delete.
 */
using System.Collections.Generic;

namespace UnityCore.Service.Asset.Source.Directory
{
	public abstract class AssetBundleDirectory
	{
		public abstract void Refresh();
		public abstract void Delete(string bundleName);

		protected readonly Dictionary<string, string> bundles = new Dictionary<string, string>();

		protected AssetBundleDirectory(string path)
		{
			BasePath = path;
		}

		public string BasePath { get; private set; }
		public string GetPath(string bundleName)
		{
			// An untracked name passes a null hash, and the overload below returns null for it.
			return GetPath(bundleName, bundles.ContainsKey(bundleName) ? bundles[bundleName] : null);
		}

		public string GetPath(string bundleName, string fileHash)
		{
			string path = null;
			string trackedFileHash;
			// A path is given only when the asked hash equals the tracked one; any mismatch
			// returns null.
			if (bundles.TryGetValue(bundleName, out trackedFileHash) && fileHash == trackedFileHash)
			{
				path = System.IO.Path.Combine(BasePath, string.Format("{0}_{1}", bundleName, fileHash));
			}
			return path;
		}
	} // class AssetBundleDirectory
} // namespace UnityCore.Service.Asset.Source.Directory
