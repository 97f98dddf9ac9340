/*
 * Serves assets from asset bundles listed in a JSON manifest and keeps a reference count for each
 * bundle it tracks. The manifest comes from a Resources text asset, optionally patched by a server
 * config overlay, and is merged into the shared ManifestAggregator, which answers which bundle
 * holds an asset. Loads go through LoadBundle (synchronous) or LoadBundleAsync (operations queued
 * on the AssetOperationHandler), and both prefer a downloaded file over the streaming copy. Every
 * load or asset request takes a reference and every release drops one; a bundle reaching zero goes
 * on the unload queue, and a new reference takes it off again.
 */
using gs;
using gs.log;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityCore.Event;
using UnityCore.Service.Asset.Operation;
using UnityCore.Service.Event;
using UnityCore.Utilities;

namespace UnityCore.Service.Asset.Source
{
	public sealed class ManifestAssetSource : IAssetBundleSource
	{
		/// <summary>
		/// Tracking entry per bundle name: bundle stays null until a load finishes, and
		/// loadOperation is set only while an async load is pending.
		/// </summary>
		sealed class BundleInfo
		{
			public string name;
			public UnityEngine.AssetBundle bundle;
			public int referenceCount;
			public IAssetOperation loadOperation;
		}

		const string MANIFEST_OVERLAY_KEY = "assetManifest";
		const float UNLOAD_INTERVAL = 1.0f;

		/// <summary>
		/// Bundles whose count reaches zero are added here with UnloadBundle as the action; every
		/// path that takes a reference removes the entry first.
		/// </summary>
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
			// Must run before builtInBundles is built, since the streaming directory is given the
			// manifest field that InitFromManifest sets.
			InitFromManifest(LoadManifest());

			var path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles");
			builtInBundles = new Directory.AssetBundleStreamingDirectory(path, manifest);

			path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "AssetBundles");
			downloadedBundles = new Directory.AssetBundleDataDirectory(path);

			downloader = new AssetBundleDownloader(downloadedBundles, assetBundlePathBuilder);
			unloadQueue = new ActionQueue<BundleInfo>(UnloadBundle, UNLOAD_INTERVAL);
		}

		public bool Contains(string assetPath)
		{
			// Unlike the other public lookups, reports an unknown asset as false instead of
			// throwing.
			return null != LocateAsset(assetPath);
		}

		public bool IsAssetAvailable(string assetPath)
		{
			// Throws ArgumentException for an asset no manifest lists; otherwise the result is
			// true only when a file with the manifest's hash is on disk, downloaded or built in.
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
			// LoadBundle has just made sure the entry exists, so this lookup cannot miss.
			unloadQueue.Remove(bundles[bundleManifest.Name]);

			// Load the asset from the bundle
			var asset = bundle.LoadAsset<T>(assetPath);

			// Increment reference count
			++bundles[bundleManifest.Name].referenceCount;

			// The reference taken above is released at once, so the bundle's count ends where it
			// started; at zero the bundle is queued for unload again.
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

					// Releases the reference taken at the end of LoadAsync, after the caller's
					// callback has run.
					ReleaseReference(assetPath);
				}
			};

			// Create an operation with the request, and insert it into
			// the operation queue.
			var operation = new LoadBundleAssetOperation(request, bundleManifest.Name);
			// An entry with a loaded bundle hands the asset operation to the handler at once;
			// otherwise the operation is attached to the bundle's load operation.
			if (bundles.ContainsKey(bundleManifest.Name) && bundles[bundleManifest.Name].bundle != null)
			{
				handler.Add(operation);
			}
			else
			{
				var loading = LoadBundleAsync(bundleManifest);
				loading.Add(operation);
			}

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
			// Looks the bundle up across all aggregated manifests, while LoadBundle resolves
			// dependencies from this source's own manifest only.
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
			// Read before the call, because the private LoadBundleAsync adds the entry for an
			// untracked bundle.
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
				// Names that are not tracked are ignored; only the step to exactly zero queues the
				// bundle.
				--trackedInfo.referenceCount;
				if (trackedInfo.referenceCount == 0)
				{
					unloadQueue.Add(trackedInfo);
				}
			}
		}

		public void UnloadUnused()
		{
		}

		public void ReleaseReference(string assetPath)
		{
			// Releases the asset's bundle, not the asset itself, and throws for an asset no
			// manifest lists.
			ReleaseBundle(GetManifestForAsset(assetPath).Name);
		}

		AssetManifest LoadManifest()
		{
			// Without this text asset the source starts from an empty manifest and never registers
			// for config reloads.
			defaultManifest = UnityEngine.Resources.Load<UnityEngine.TextAsset>("AssetManifest");
			if (defaultManifest != null)
			{
				// ReloadManifest first runs on GSInitializedEvent; the config-change handler goes
				// into the non-persistent registry, so a scene load drops it.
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
			// Each reload starts from the built-in text, so overlays from earlier config changes
			// never pile up; an overlay that is present is applied as a delta to the parsed JSON
			// before deserialising.
			string manifestText = defaultManifest.text;
			IDictionary<string, object> config = gs.GS.Api.Config;
			object delta;
			// Check for overlay
			if (config.TryGetValue(MANIFEST_OVERLAY_KEY, out delta))
			{
				// Apply the overlay config to our manifest JSON
				var raw = gs.data.JSON.LaxParse<IDictionary<string, object>>(manifestText);
				gs.data.Data.ApplyDelta(raw, (delta as IList<object>), true);
				manifestText = gs.data.JSON.Stringify(raw);
			}

			InitFromManifest(JsonConvert.DeserializeObject<AssetManifest>(manifestText));
			DownloadBundles();
		}

		void InitFromManifest(AssetManifest assetManifest)
		{
			// On the first call manifest is still null, so Replace appends the new manifest; later
			// calls swap it in place and keep its position, which decides who wins on duplicate
			// names because later manifests overwrite earlier ones in Rebuild.
			aggregator.Replace(manifest, assetManifest);
			aggregator.Rebuild();
			manifest = assetManifest;
		}

		void DownloadBundles()
		{
			// Walks only this source's manifest and skips bundles marked on-demand-only or already
			// on disk with a matching hash.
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
					// Dependencies are loaded recursively before the bundle itself, without taking
					// references on them.
					LoadBundle(manifest.GetBundleByName(dependency));
				}

				// Load the bundle; an entry already tracked by a pending async load keeps its
				// references and operation.
				logger.Debug("Loading asset bundle " + bundleManifest.Name);
				if (!bundles.ContainsKey(bundleManifest.Name))
				{
					bundles[bundleManifest.Name] = new BundleInfo { name = bundleManifest.Name };
				}
				// A pending async load for the same name later finds this bundle and keeps it
				// instead of its own result.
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
				// A tracked name returns its pending operation, or null once loading is done or
				// the bundle was loaded synchronously; no new load starts.
				return bundles[bundleName].loadOperation;
			}

			int dependencyCount = 0;

			// Create a load operation
			var loadOperation = new LoadAssetBundleOperation(() => GetAssetBundlePath(bundleManifest), (UnityEngine.AssetBundle bundle) =>
			{
				logger.Debug("Finished loading bundle " + bundleName);
				// On completion the entry drops its operation, keeps any bundle already loaded
				// synchronously, and is removed when nothing loaded, so a later call can start
				// over.
				bundles[bundleName].loadOperation = null;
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
					// Example: if A needs B (already loaded) and C (untracked), C starts loading,
					// A's operation is added to C's, and dependencyCount ends at 1.
					LoadBundleAsync(manifest.GetBundleByName(dependency)).Add(loadOperation);
					++dependencyCount;
				}
			}

			var localPath = downloadedBundles.GetPath(bundleName, bundleManifest.FileHash)
				?? builtInBundles.GetPath(bundleName, bundleManifest.FileHash);
			// With no local file the bundle is downloaded right away, and the load operation is
			// added both to the download and to the handler.
			if (null == localPath)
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

		string GetAssetBundlePath(AssetManifest.BundleManifest bundleManifest)
		{
			// Prefers a file whose hash matches the manifest, downloaded before built in, and
			// falls back to any copy with the bundle's name.
			var specific = downloadedBundles.GetPath(bundleManifest.Name, bundleManifest.FileHash) ??
				builtInBundles.GetPath(bundleManifest.Name, bundleManifest.FileHash);
			if (null != specific)
			{
				return specific;
			}
			return downloadedBundles.GetPath(bundleManifest.Name) ?? builtInBundles.GetPath(bundleManifest.Name);
		}

		void UnloadBundle(BundleInfo bundleInfo)
		{
			// Entries still loading have no bundle and are left alone; Unload(false) frees the
			// bundle but not assets already loaded from it, and dropping the entry makes the next
			// load start fresh.
			if (null != bundleInfo && bundleInfo.bundle != null)
			{
				logger.Debug("Unloading asset bundle " + bundleInfo.name);
				bundleInfo.bundle.Unload(false);
				bundles.Remove(bundleInfo.name);
			}
		}
	} // class ManifestAssetSource : IAssetBundleSource
} // namespace UnityCore.Service.Asset.Source
