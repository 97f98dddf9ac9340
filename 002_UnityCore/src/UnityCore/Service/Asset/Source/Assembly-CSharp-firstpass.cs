using System;
using gs;
using gs.connection.checker;
using gs.data;
using gs.log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityCore.Component;
using UnityCore.Event;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Asset;
using UnityCore.Service.Asset.Operation;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Utilities;

namespace UnityCore.Service.Asset.Source
{
	public sealed class AssetBundleDownloader
	{
		readonly Dictionary<AssetManifest.BundleManifest, DownloadAssetBundleOperation> bundles;
		readonly AssetBundlePathBuilder assetBundlePathBuilder;
		readonly Directory.AssetBundleDirectory directory;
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
			int index = downloads.IndexOf(operation);
			// Only an operation not already running is moved; indices below activeCount are the
			// running ones, so a started download is never started twice.
			if (index >= activeCount)
			{
				// Moving it to the front keeps the running operations packed at the head of the
				// list, which the monitor relies on when it walks indices 0 to activeCount-1.
				downloads.RemoveAt(index);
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
			// The file name is "<name>_<hash>", which AssetBundleDataDirectory parses back with
			// its regex when it rescans the folder.
			string fileName = string.Format("{0}_{1}", bundleManifest.Name, bundleManifest.FileHash);
			return Path.Combine(directory.BasePath, fileName);
		}

		void StartNextDownload()
		{
			// Starts only when idle; while downloads are active, the running monitor picks up the
			// queue when it drains, so a second monitor is never created.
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
			// Walks backwards because Complete calls OnDownloadComplete, which removes the
			// operation from downloads and lowers activeCount; going from the top keeps the
			// remaining indices valid.
			while (activeCount > 0)
			{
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
			// Only starts the next download once every active one has finished, so queued bundles
			// go out in batches rather than topping up as each one ends.
			StartNextDownload();
		}

		void OnDownloadComplete(DownloadAssetBundleOperation operation)
		{
			// Reverse lookup by operation; First throws if the operation was never registered
			// through Download.
			var name = bundles
				.Where((pair) => pair.Value == operation)
				.First().Key;
			bundles.Remove(name);
			downloads.Remove(operation);
			// On success the old file for this bundle name is deleted and the folder rescanned, so
			// the name now maps to the newly written hash file.
			if (operation.Successful)
			{
				directory.Delete(name.Name);
				directory.Refresh();
			}

			--activeCount;
		}
	}
}
namespace UnityCore.Service.Asset.Source
{
	public class AssetBundlePathBuilder
	{
		public AssetBundlePathBuilder() { }

		public virtual string CreateBundleURL(AssetManifest.BundleManifest bundleManifest)
		{
			string path = UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer ? "android" : "ios";
			return string.Format("{0}/v{1}/{2}/{3}_{4}",
				UnityCoreConfig.Get().asset.contentDownloadURL,
				UnityEngine.Application.version, path, bundleManifest.Name, bundleManifest.FileHash);
		}
	}
}
namespace UnityCore.Service.Asset.Source.Directory
{
	public sealed class AssetBundleDataDirectory : AssetBundleDirectory
	{
		/// <summary>
		/// Matches "&lt;name&gt;_&lt;hash&gt;" where the hash is 32 characters of digits or
		/// lowercase letters, e.g. "ui_0123456789abcdef0123456789abcdef" gives the name "ui". Files
		/// that do not match are ignored.
		/// </summary>
		readonly Regex nameMatch = new Regex(@"^(.+)_([0-9a-z]{32})$");

		public AssetBundleDataDirectory(string path) : base(path)
		{
			if (!System.IO.Directory.Exists(BasePath))
			{
				System.IO.Directory.CreateDirectory(BasePath);
			}
			Refresh();
		}

		public override void Delete(string bundleName)
		{
			var path = GetPath(bundleName);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}


		public override void Refresh()
		{
			// Rebuilt from disk each time, so files removed outside this class drop out of the
			// map.
			bundles.Clear();
			AddTrackedBundles(BasePath, string.Empty);
		}

		/// <summary>
		/// Searches the specified path for asset bundles that have been
		/// previously downloaded.
		/// </summary>
		/// <param name="path">Path.</param>
		private void AddTrackedBundles(string path, string relative)
		{
			foreach (var file in System.IO.Directory.GetFiles(path))
			{
				var info = new System.IO.FileInfo(file);
				var matches = nameMatch.Matches(info.Name);
				if ((matches != null) && (matches.Count > 0))
				{
					var bundleName = relative + matches[0].Groups[1].Value;
					// The same bundle name may show up with two hashes, for example after a failed
					// delete leaves an older copy behind; the last file found is tracked.
					bundles[bundleName] = matches[0].Groups[2].Value;
				}
			}

			foreach (var directory in System.IO.Directory.GetDirectories(path))
			{
				var info = new System.IO.DirectoryInfo(directory);
				var name = info.Name;
				// Bundles in subfolders are keyed by their relative path, e.g. "ui/icons".
				AddTrackedBundles(directory, string.Format("{0}{1}/", relative, name));
			}
		}
	} // class AssetBundleDataDirectory
} // namespace UnityCore.Service.Asset.Source.Directory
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
			// With no tracked hash, null is passed and compared against the lookup result, so an
			// untracked name gives null.
			return GetPath(bundleName, bundles.ContainsKey(bundleName) ? bundles[bundleName] : null);
		}

		public string GetPath(string bundleName, string fileHash)
		{
			string path = null;
			string trackedFileHash;
			// Returns a path only when the requested hash matches the tracked one; a stale hash
			// yields null, which callers read as "not available here".
			if (bundles.TryGetValue(bundleName, out trackedFileHash) && fileHash == trackedFileHash)
			{
				path = System.IO.Path.Combine(BasePath, string.Format("{0}_{1}", bundleName, fileHash));
			}
			return path;
		}
	} // class AssetBundleDirectory
} // namespace UnityCore.Service.Asset.Source.Directory
namespace UnityCore.Service.Asset.Source.Directory
{
	public sealed class AssetBundleStreamingDirectory : AssetBundleDirectory
	{
		readonly Logger logger;

		public AssetBundleStreamingDirectory(string path, AssetManifest manifest) : base(path)
		{
			logger = LoggerFactory.GetLogger(GetType());

			// Only bundles flagged IncludeInBuild are treated as present in StreamingAssets. The
			// set is fixed from the manifest given at construction, because Refresh and Delete do
			// nothing here.
			foreach (AssetManifest.BundleManifest bundle in manifest.Bundles.Values)
			{
				if (bundle.Metadata.IncludeInBuild)
				{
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
namespace UnityCore.Service.Asset.Source
{
	public sealed class ManifestAssetSource : IAssetBundleSource
	{
		sealed class BundleInfo
		{
			public string name;
			public UnityEngine.AssetBundle bundle;
			public int referenceCount;
			public IAssetOperation loadOperation;
		}

		const string MANIFEST_OVERLAY_KEY = "assetManifest";
		const float UNLOAD_INTERVAL = 1.0f;

		readonly ActionQueue<BundleInfo> unloadQueue;
		readonly Directory.AssetBundleStreamingDirectory builtInBundles;
		readonly Directory.AssetBundleDataDirectory downloadedBundles;
		readonly AssetBundleDownloader downloader;
		readonly ManifestAggregator aggregator;
		readonly AssetOperationHandler handler;
		readonly Logger logger;
		readonly Dictionary<string, BundleInfo> bundles = new Dictionary<string, BundleInfo>();

		UnityEngine.TextAsset defaultManifest;
		AssetManifest manifest;

		public ManifestAssetSource(AssetOperationHandler handler, AssetBundlePathBuilder assetBundlePathBuilder, ManifestAggregator aggregator)
		{
			this.handler = handler;
			this.aggregator = aggregator;
			logger = LoggerFactory.GetLogger<ManifestAssetSource>();
			// The manifest has to be loaded before the streaming directory is built, since that
			// directory reads its bundle list from it.
			InitFromManifest(LoadManifest());

			var path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles");
			builtInBundles = new Directory.AssetBundleStreamingDirectory(path, manifest);

			path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "AssetBundles");
			downloadedBundles = new Directory.AssetBundleDataDirectory(path);

			downloader = new AssetBundleDownloader(downloadedBundles, assetBundlePathBuilder);
			// Bundles whose reference count reaches zero are queued and unloaded later on this
			// interval rather than straight away; any new load removes them from the queue again.
			unloadQueue = new ActionQueue<BundleInfo>(UnloadBundle, UNLOAD_INTERVAL);
		}

		public bool Contains(string assetPath)
		{
			return null != LocateAsset(assetPath);
		}

		public bool IsAssetAvailable(string assetPath)
		{
			var bundleManifest = GetManifestForAsset(assetPath);
			var path = downloadedBundles.GetPath(bundleManifest.Name, bundleManifest.FileHash)
				?? builtInBundles.GetPath(bundleManifest.Name, bundleManifest.FileHash);
			return null != path;
		}

		public T LoadImmediate<T>(string assetPath) where T : UnityEngine.Object
		{
			var bundleManifest = GetManifestForAsset(assetPath);

			// Load the bundle
			var bundle = LoadBundle(bundleManifest);
			// Takes the bundle off the unload queue before using it, so a pending unload cannot
			// free it while the asset is being read.
			unloadQueue.Remove(bundles[bundleManifest.Name]);

			// Load the asset from the bundle
			var asset = bundle.LoadAsset<T>(assetPath);

			// Increment reference count
			++bundles[bundleManifest.Name].referenceCount;

			// The reference gained above is released at once; the asset stays loaded because
			// Unload(false) leaves loaded objects alone.
			ReleaseReference(assetPath);
			
			return asset;
		}

		public IAsyncAssetRequest LoadAsync<T>(string assetPath, System.Action<T> callback) where T : UnityEngine.Object
		{
			var bundleManifest = GetManifestForAsset(assetPath);
			// Create a request
			var request = new AsyncAssetRequest<T>()
			{
				AssetPath = assetPath,
				AssetType = typeof(T),
				Callback = (T asset) =>
				{
					if (callback != null)
					{
						callback(asset);
					}

					// The reference taken by LoadAsync is released only once the callback has run,
					// so the bundle stays loaded until then.
					ReleaseReference(assetPath);
				}
			};

			// Create an operation with the request, and insert it into
			// the operation queue.
			var operation = new LoadBundleAssetOperation(request, bundleManifest.Name);
			// If the bundle is already loaded the asset load goes straight to the handler;
			// otherwise it waits on the bundle's load operation.
			if (bundles.ContainsKey(bundleManifest.Name) && bundles[bundleManifest.Name].bundle != null)
			{
				handler.Add(operation);
			}
			else
			{
				var loading = LoadBundleAsync(bundleManifest);
				loading.Add(operation);
			}

			// The LoadBundleAsync call above has already added the entry, so this lookup succeeds
			// in either branch.
			unloadQueue.Remove(bundles[bundleManifest.Name]);

			// Increment reference count
			++bundles[bundleManifest.Name].referenceCount;

			return request;
		}

		public UnityEngine.AssetBundle GetBundle(string name)
		{
			return bundles.ContainsKey(name) ? bundles[name].bundle : null;
		}

		public void LoadBundle(string name)
		{
			LoadBundle(aggregator.FindBundle(name));
			unloadQueue.Remove(bundles[name]);
			++bundles[name].referenceCount;
		}

		public void LoadBundleAsync(string name)
		{
			var bundleManifest = aggregator.FindBundle(name);
			System.Action addReference = () =>
			{
				unloadQueue.Remove(bundles[bundleManifest.Name]);
				++bundles[bundleManifest.Name].referenceCount;
			};
			bool alreadyTracked = bundles.ContainsKey(bundleManifest.Name);
			IAssetOperation loading = LoadBundleAsync(bundleManifest, addReference);
			// A null operation means the bundle entry exists but is not loading; the reference is
			// counted only if it is actually loaded. A load already under way is counted now, as
			// it was started without this call's reference.
			if (null == loading)
			{
				if (bundles.ContainsKey(bundleManifest.Name) && bundles[bundleManifest.Name].bundle != null)
				{
					addReference();
				}
			}
			else if (alreadyTracked)
			{
				addReference();
			}
		}

		public void ReleaseBundle(string name)
		{
			BundleInfo trackedInfo;
			if (bundles.TryGetValue(name, out trackedInfo))
			{
				--trackedInfo.referenceCount;
				// Only the move to exactly zero queues an unload, so releasing again below zero
				// queues nothing further.
				if (trackedInfo.referenceCount == 0)
				{
					unloadQueue.Add(trackedInfo);
				}
			}
		}

		public void UnloadUnused()
		{
		}

		public void ReleaseReference(string name)
		{
			ReleaseBundle(GetManifestForAsset(name).Name);
		}

		AssetManifest LoadManifest()
		{
			defaultManifest = UnityEngine.Resources.Load<UnityEngine.TextAsset>("AssetManifest");
			if (defaultManifest != null)
			{
				// The server overlay is applied once the service reports it is initialised, and
				// again on every config change; until then the built-in manifest is used.
				GlobalState.Get<IEventService>().Persistent.AddEventHandler<GSInitializedEvent>(() =>
				{
					GlobalState.Get<IEventService>().AddEventHandler<GSConfigChangeEvent>(ReloadManifest);
					ReloadManifest();
				});
				return JsonConvert.DeserializeObject<AssetManifest>(defaultManifest.text);
			}
			else
			{
				return new AssetManifest();
			}
		}

		void ReloadManifest()
		{
			string manifestText = defaultManifest.text;
			IDictionary<string, object> config = gs.GS.Api.Config;
			object delta;
			// Check for overlay
			if (config.TryGetValue(MANIFEST_OVERLAY_KEY, out delta))
			{
				// Apply the overlay config to our manifest JSON
				var raw = gs.data.JSON.LaxParse<IDictionary<string, object>>(manifestText);
				// The overlay is a list of delta operations applied to the raw JSON before it is
				// deserialised, so it can change any manifest field, including hashes.
				gs.data.Data.ApplyDelta(raw, (delta as IList<object>), true);
				manifestText = gs.data.JSON.Stringify(raw);
			}

			InitFromManifest(JsonConvert.DeserializeObject<AssetManifest>(manifestText));
			// After a manifest change, any non-on-demand bundle whose current hash is missing from
			// both directories is queued for download.
			DownloadBundles();
		}

		void InitFromManifest(AssetManifest assetManifest)
		{
			// On the first call manifest is still null, so Replace falls back to Add.
			aggregator.Replace(manifest, assetManifest);
			aggregator.Rebuild();
			manifest = assetManifest;
		}

		void DownloadBundles()
		{
			foreach (var bundle in manifest.Bundles.Values)
			{
				var path = downloadedBundles.GetPath(bundle.Name, bundle.FileHash) ?? builtInBundles.GetPath(bundle.Name, bundle.FileHash);
				if (!bundle.Metadata.IsOnDemandOnly && path == null)
				{
						downloader.Download(bundle);
				}
			}
		}

		AssetManifest.BundleManifest GetManifestForAsset(string assetPath)
		{
			var bundleManifest = LocateAsset(assetPath);
			if (null == bundleManifest)
			{
				throw new System.ArgumentException("Unable to locate requested asset: " + assetPath);
			}
			return bundleManifest;
		}

		AssetManifest.BundleManifest LocateAsset(string assetPath)
		{
			return aggregator.FindBundleForAsset(assetPath);
		}

		UnityEngine.AssetBundle LoadBundle(AssetManifest.BundleManifest bundleManifest)
		{
			// Check if bundle is already loaded
			if (!bundles.ContainsKey(bundleManifest.Name) || bundles[bundleManifest.Name].bundle == null)
			{
				// Load dependencies first
				foreach (var dependency in bundleManifest.Dependencies)
				{
					// Dependencies are loaded first so that references across bundles resolve; the
					// sync path takes no references on them.
					LoadBundle(manifest.GetBundleByName(dependency));
				}

				// Load the bundle; an entry already tracked by a pending async load keeps its
				// references and operation.
				logger.Debug("Loading asset bundle " + bundleManifest.Name);
				if (!bundles.ContainsKey(bundleManifest.Name))
				{
					bundles[bundleManifest.Name] = new BundleInfo { name = bundleManifest.Name };
				}
				bundles[bundleManifest.Name].bundle = UnityEngine.AssetBundle.LoadFromFile(GetAssetBundlePath(bundleManifest));
			}
			return bundles[bundleManifest.Name].bundle;
		}

		IAssetOperation LoadBundleAsync(AssetManifest.BundleManifest bundleManifest, System.Action onComplete = null)
		{
			// Load the bundle
			string bundleName = bundleManifest.Name;
			if (!bundles.ContainsKey(bundleName))
			{
				bundles.Add(bundleName, new BundleInfo() { name = bundleName });
			}
			else
			{
				// A bundle that is already tracked returns its pending operation, or null once it
				// has finished loading.
				return bundles[bundleName].loadOperation;
			}

			int dependencyCount = 0;

			// Create a load operation
			var loadOperation = new LoadAssetBundleOperation(() => GetAssetBundlePath(bundleManifest), (UnityEngine.AssetBundle bundle) =>
			{
				logger.Debug("Finished loading bundle " + bundleName);
				bundles[bundleName].loadOperation = null;
				// A bundle already set by a sync load takes priority; a null result drops the
				// entry so a later call tries again.
				bundles[bundleName].bundle = bundles[bundleName].bundle ?? bundle;
				if (bundles[bundleName].bundle == null)
				{
					bundles.Remove(bundleName);
				}

				if (onComplete != null)
				{
					onComplete();
				}
			});

			foreach (var dependency in bundleManifest.Dependencies)
			{
				// Dependencies not yet tracked or still loading are waited on; one already loaded
				// adds nothing to the count.
				if (!bundles.ContainsKey(dependency) || bundles[dependency].loadOperation != null)
				{
					LoadBundleAsync(manifest.GetBundleByName(dependency)).Add(loadOperation);
					++dependencyCount;
				}
			}

			var downloaded = downloadedBundles.GetPath(bundleName, bundleManifest.FileHash)
				?? builtInBundles.GetPath(bundleName, bundleManifest.FileHash);
			// A missing local file forces a download to the front of the queue; the load operation
			// is chained to that download.
			if (null == downloaded)
			{
				var download = downloader.DownloadImmediately(bundleManifest);
				download.Add(loadOperation);

				handler.Add(loadOperation);
			}
			else if (dependencyCount == 0)
			{
				handler.Add(loadOperation);
			}

			bundles[bundleName].loadOperation = loadOperation;
			logger.Debug("Async loading asset bundle " + bundleName);
			return loadOperation;
		}

		string GetAssetBundlePath(AssetManifest.BundleManifest manifest)
		{
			var specific = downloadedBundles.GetPath(manifest.Name, manifest.FileHash) ??
				builtInBundles.GetPath(manifest.Name, manifest.FileHash);
			if (null != specific)
			{
				return specific;
			}
			// Falls back to whatever hash is tracked locally when the manifest's hash is not
			// present, so an older copy can still be loaded.
			return downloadedBundles.GetPath(manifest.Name) ?? builtInBundles.GetPath(manifest.Name);
		}

		void UnloadBundle(BundleInfo bundle)
		{
			if (null != bundle && bundle.bundle != null)
			{
				logger.Debug("Unloading asset bundle " + bundle.name);
				// Unload(false) keeps objects already loaded from the bundle alive.
				bundle.bundle.Unload(false);
				bundles.Remove(bundle.name);
			}
		}
	} // class ManifestAssetSource : IAssetBundleSource
} // namespace UnityCore.Service.Asset.Source
namespace UnityCore.Service.Asset.Source
{
	/// <summary>
	/// <c>ResourcesAssetSource</c> is a wrapper for the default <c>UnityEngine.Resources</c> handling.
	/// </summary>
	public sealed class ResourcesAssetSource : IAssetSource
	{
		readonly AssetOperationHandler handler;

		public ResourcesAssetSource(AssetOperationHandler handler)
		{
			this.handler = handler;
		}

		public bool Contains(string assetPath)
		{
			return true;
		}

		public bool IsAssetAvailable(string assetPath)
		{
			return true;
		}

		public T LoadImmediate<T>(string assetPath) where T : UnityEngine.Object
		{
			return UnityEngine.Resources.Load<T>(assetPath);
		}

		public IAsyncAssetRequest LoadAsync<T>(string assetPath, System.Action<T> callback) where T : UnityEngine.Object
		{
			var request = new AsyncAssetRequest<T>()
			{
				AssetPath = assetPath,
				AssetType = typeof(T),
				Callback = callback
			};

			var operation = new LoadResourcesAssetOperation(request);
			handler.Add(operation);
			return request;
		}

		public void UnloadUnused()
		{
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		readonly List<string> Extensions = new List<string>()
		{
			"png", "prefab", "asset", "anim",
			"controller",
			"mp3", "ogg", "wav",
			"json", "txt",
			"xml"
		};
	}
}
namespace UnityCore.Service.Blockade
{
	public abstract class BlockadeEvent : IGameEvent
	{
		public BlockadeType Type { get; set; }
		public bool Contains(BlockadeType typesToCheck)
		{
			// True only when every flag in typesToCheck is set.
			return (Type & typesToCheck) == typesToCheck;
		}
	} // class BlockadeEvent
} // namespace UnityCore.Service.Blockade
namespace UnityCore.Service.Blockade
{
	public class BlockadeService : IBlockadeService
	{
		readonly HashSet<IBlockade> blockades = new HashSet<IBlockade>();

		public BlockadeType CurrentBlockades { get; private set; }

		public void Initialize()
		{ }

		public void Add(IBlockade blockade)
		{
			var previous = CurrentBlockades;
			if (blockades.Add(blockade))
			{
				UpdateAndDispatchEvent<StartBlockadeEvent>(previous);
			}
		}

		public void Remove(IBlockade blockade)
		{
			var previous = CurrentBlockades;
			if (blockades.Remove(blockade))
			{
				UpdateAndDispatchEvent<StopBlockadeEvent>(previous);
			}
		}

		public bool IsBlocked(BlockadeType type)
		{
			return (CurrentBlockades & type) != 0;
		}

		void UpdateAndDispatchEvent<EventType>(BlockadeType previous) where EventType : BlockadeEvent
		{
			UpdateCurrentBlockades();
			// The XOR holds only the flags that changed, so an event fires only when the combined
			// type really changes, not when a second blocker of the same type is added.
			var difference = previous ^ CurrentBlockades;
			if (difference != BlockadeType.None)
			{
				var eventService = GlobalState.Get<IEventService>();
				var blockadeEvent = eventService.GetPooledEvent<EventType>();
				blockadeEvent.Type = difference;
				eventService.DispatchPooled(blockadeEvent);
			}
		}

		void UpdateCurrentBlockades()
		{
			var aggregation = BlockadeType.None;
			foreach (var blockade in blockades)
			{
				aggregation |= blockade.BlockadeType;
			}
			CurrentBlockades = aggregation;
		}
	} // class BlockadeService
} // namespace UnityCore.Service.Blockade
namespace UnityCore.Service.Blockade
{
	public sealed class BlockadeToken : IBlockade
	{
		public BlockadeToken(object owner, BlockadeType type)
		{
			Owner = owner;
			BlockadeType = type;
		}

		public object Owner { get; private set; }
		public BlockadeType BlockadeType { get; private set; }
	} // class BlockadeToken : IBlockade
}
namespace UnityCore.Service.Blockade
{
	public class Blocker : UnityCoreBehaviour, IBlockade
	{
		[UnityEngine.SerializeField]
		BlockadeType blockadeType;

		public bool Blocking { get; private set; }
		public BlockadeType BlockadeType { get { return blockadeType; } }

		public void Block()
		{
			GlobalState.Get<IBlockadeService>().Add(this);
			Blocking = true;
		}

		public void Unblock()
		{
			GlobalState.Get<IBlockadeService>().Remove(this);
			Blocking = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removing a blocker that is not registered changes nothing, so destroying one that
			// never blocked is harmless.
			Unblock();
		}
	} // class Blocker : UnityCoreBehaviour
}  // namespace UnityCore.Service.Blockade
namespace UnityCore.Service.Blockade
{
	public sealed class StartBlockadeEvent : BlockadeEvent
	{ }
	public sealed class StopBlockadeEvent : BlockadeEvent
	{ }
}
namespace UnityCore.Service.Connection
{
	public class ConnectionMonitor : IConnectionService
	{
		const float MINIMUM_RETRY_DELAY = 1f;

		bool blocking;
		[JsonProperty("seconds_before_retry")]
		float secondsBeforeRetry;
		readonly ConnectionStatusEventArgs connectionStatusArgs = new ConnectionStatusEventArgs();

		/// <summary>
		/// A single shared token means the connection blockade is added at most once however many
		/// failures are reported.
		/// </summary>
		readonly Blockade.BlockadeToken token = new Blockade.BlockadeToken("ConnectionMonitor", Blockade.BlockadeType.Connection);

		public bool Connected
		{
			get
			{
				return !GlobalState.Get<Blockade.IBlockadeService>().IsBlocked(Blockade.BlockadeType.Connection);
			}
		}

		public void Initialize()
		{
			gs.GS.Api.OnConnectionStatusChange += new EventHandler(OnConnectionStatusChange);

			Network.TestConnection(AdaptConnectionStatus);

			// Periodic pinging is enabled only when the configured delay is at least one second;
			// zero or smaller values turn it off.
			if (secondsBeforeRetry >= MINIMUM_RETRY_DELAY)
			{
				GlobalState.RunCoroutine(PingOccasionally());
			}
		}

		public void Ping(System.Action<bool> statusCallback)
		{
			Network.TestConnection((string errorString) => {
				AdaptConnectionStatus(errorString);
				statusCallback.Invoke(Connected);
			});
		}

		IEnumerator PingOccasionally()
		{
			var yieldInstruction = new UnityEngine.WaitForSeconds(secondsBeforeRetry);
			while (true)
			{
				yield return yieldInstruction;
				Network.TestConnection(AdaptConnectionStatus);
			}
		}

		void OnConnectionStatusChange(object sender, EventArgs args)
		{
			var service = GlobalState.Get<Blockade.IBlockadeService>();

			bool connected = (args as ConnectionStatusEventArgs).ConnectionAvailable;

			if (connected && blocking)
			{
				service.Remove(token);
				blocking = false;
			}
			else if (!connected && !blocking)
			{
				service.Add(token);
				blocking = true;
			}
		}

		void AdaptConnectionStatus(string error)
		{
			// An empty or null error string counts as connected.
			connectionStatusArgs.ConnectionAvailable = string.IsNullOrEmpty(error);
			OnConnectionStatusChange(this, connectionStatusArgs);
		}
	} // class ConnectionMonitor : IConnectionService
} // namespace UnityCore.Service.Connection
namespace UnityCore.Service.Connection
{
	public class ConnectionUpdater : ToggleOnStateChange
	{
		protected override void Initialize()
		{
			ProcessStateChange(GlobalState.Get<IConnectionService>().Connected);

			var eventService = GlobalState.Get<IEventService>();
			eventService.Persistent.AddEventHandler<Service.Blockade.StartBlockadeEvent>(OnBlockadeEvent);
			eventService.Persistent.AddEventHandler<Service.Blockade.StopBlockadeEvent>(OnBlockadeEvent);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			var eventService = GlobalState.Get<IEventService>();
			eventService.RemoveEventHandler<Service.Blockade.StartBlockadeEvent>(OnBlockadeEvent);
			eventService.RemoveEventHandler<Service.Blockade.StopBlockadeEvent>(OnBlockadeEvent);
		}

		void OnBlockadeEvent(Service.Blockade.BlockadeEvent gameEvent)
		{
			// Equality rather than a flag test, so an event whose change also includes other types
			// is ignored here.
			if (Service.Blockade.BlockadeType.Connection == gameEvent.Type)
			{
				ProcessNewStateChange(gameEvent is Service.Blockade.StopBlockadeEvent);
			}
		}
	} // class ConnectionUpdater : UnityCore.Component.ToggleOnStateChange
} // namespace UnityCore.Service.Connection
namespace UnityCore.Service.Event.Dynamic
{
	public abstract class BaseEventDefinition
	{
		[JsonProperty("event_name")]
		public string EventName { get; private set; }

		[JsonProperty("assembly")]
		public string Assembly { get; private set; }
	} // class BaseEventDefinition
} // namespace UnityCore.Service.Event.Dynamic
