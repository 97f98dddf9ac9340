/*
 * Tracks the bundles shipped inside the build: the constructor records each manifest bundle whose
 * metadata has IncludeInBuild, and Delete and Refresh only log an error.
 */
using gs;
using gs.log;

namespace UnityCore.Service.Asset.Source.Directory
{
	public sealed class AssetBundleStreamingDirectory : AssetBundleDirectory
	{
		readonly Logger logger;

		public AssetBundleStreamingDirectory(string path, AssetManifest manifest) : base(path)
		{
			logger = LoggerFactory.GetLogger(GetType());

			foreach (AssetManifest.BundleManifest bundle in manifest.Bundles.Values)
			{
				if (bundle.Metadata.IncludeInBuild)
				{
					// A bundle without IncludeInBuild gets no entry, so GetPath returns null for
					// it.
					bundles[bundle.Name] = bundle.FileHash;
				}
			}
		}

		public override void Delete(string bundleName)
		{
			logger.Error("Delete should not be called on AssetBundleStreamingDirectory");
		}

		public override void Refresh()
		{
			logger.Error("Refresh should not be called on AssetBundleStreamingDirectory");
		}
	} // class AssetBundleStreamingDirectory
} // namespace UnityCore.Service.Asset.Source.Directory
