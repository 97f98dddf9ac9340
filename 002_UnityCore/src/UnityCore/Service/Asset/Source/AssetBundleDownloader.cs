/*
 * Queues bundle downloads and starts one only when none is running, with a coroutine polling the
 * started ones each frame; DownloadImmediately can start a queued bundle at once beside the
 * running ones. Each operation stays in both bundles and downloads from request until
 * OnDownloadComplete, so repeat requests meanwhile get the same operation. On success the
 * directory's tracked file for that bundle name is deleted and the directory rescanned.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityCore.Service.Asset.Operation;

namespace UnityCore.Service.Asset.Source
{
	public sealed class AssetBundleDownloader
	{
		readonly Dictionary<AssetManifest.BundleManifest, DownloadAssetBundleOperation> bundles;
		readonly AssetBundlePathBuilder assetBundlePathBuilder;
		readonly Directory.AssetBundleDirectory directory;
		/// <summary>
		/// Started operations fill the first activeCount entries; queued ones follow in request
		/// order.
		/// </summary>
		readonly List<DownloadAssetBundleOperation> downloads = new List<DownloadAssetBundleOperation>();

		int activeCount = 0;
		public AssetBundleDownloader(Directory.AssetBundleDirectory directory, AssetBundlePathBuilder assetBundlePathBuilder)
		{
			bundles = new Dictionary<AssetManifest.BundleManifest, DownloadAssetBundleOperation>();
			this.directory = directory;
			this.assetBundlePathBuilder = assetBundlePathBuilder;
		}

		// Downloads the asset bundle
		public DownloadAssetBundleOperation Download(AssetManifest.BundleManifest bundleManifest)
		{
			if (!bundles.ContainsKey(bundleManifest))
			{
				string url = CreateBundleURL(bundleManifest);
				string path = CreateBundlePath(bundleManifest);

				DownloadAssetBundleOperation operation = new DownloadAssetBundleOperation(url, path, OnDownloadComplete);
				bundles.Add(bundleManifest, operation);
				downloads.Add(operation);

				StartNextDownload();
			}
			return bundles[bundleManifest];
		}

		public DownloadAssetBundleOperation DownloadImmediately(AssetManifest.BundleManifest bundleManifest)
		{
			DownloadAssetBundleOperation operation = Download(bundleManifest);
			// An index below activeCount means the operation is already running, including one
			// that Download has just started.
			int index = downloads.IndexOf(operation);
			if (index >= activeCount)
			{
				downloads.RemoveAt(index);
				// Moving it to the front keeps the started entries together at the head of the
				// list.
				downloads.Insert(0, operation);
				StartDownload(operation);
			}
			return operation;
		}

		string CreateBundleURL(AssetManifest.BundleManifest bundleManifest)
		{
			return assetBundlePathBuilder.CreateBundleURL(bundleManifest);
		}

		string CreateBundlePath(AssetManifest.BundleManifest bundleManifest)
		{
			// Same name_hash form the directory uses for its paths.
			string fileName = string.Format("{0}_{1}", bundleManifest.Name, bundleManifest.FileHash);
			return Path.Combine(directory.BasePath, fileName);
		}

		void StartNextDownload()
		{
			if (activeCount == 0 && downloads.Count > 0)
			{
				StartDownload(downloads[0]);
				GlobalState.RunCoroutine(DownloadMonitor());
			}
		}

		void StartDownload(DownloadAssetBundleOperation operation)
		{
			operation.Start();
			++activeCount;
		}

		IEnumerator DownloadMonitor()
		{
			yield return null;
			while (activeCount > 0)
			{
				// Walking down from the last started entry keeps lower indices valid if entry i is
				// removed from downloads during the pass.
				for (int i = activeCount - 1; i >= 0; --i)
				{
					DownloadAssetBundleOperation operation = downloads[i];
					if (!operation.Update())
					{
						operation.Complete();
					}
				}
				yield return null;
			}
			// After every started download has finished, the next queued one starts with a new
			// monitor.
			StartNextDownload();
		}

		void OnDownloadComplete(DownloadAssetBundleOperation operation)
		{
			var bundleManifest = bundles
				.Where((pair) => pair.Value == operation)
				.First().Key;
			bundles.Remove(bundleManifest);
			downloads.Remove(operation);
			if (operation.Successful)
			{
				// Delete runs before Refresh, so it uses the hash tracked before this download.
				directory.Delete(bundleManifest.Name);
				directory.Refresh();
			}

			--activeCount;
		}
	}
}
