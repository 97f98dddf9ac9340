/*
 * Central asset service. It resolves each asset path to the first source that contains it and
 * loads it from there, either immediately or asynchronously. There are two sources: one backed by
 * the bundle manifest and one for Resources. Load start and end events wrap each load. Bundle
 * calls go straight to the manifest source. Every source shares one AssetOperationHandler, and the
 * handler's progress and completion are re-raised as this service's events. Initialize must run
 * before any lookup, because the source list stays empty until then.
 */
namespace UnityCore.Service.Asset
{
    using Operation;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Metadata;
    using Newtonsoft.Json;
    using UnityCore.Service.Asset.Source;

    public sealed class AssetLoader : IAssetService, ISharedService
    {
        /// <summary>
        /// Picks how assets are served in the editor: from the asset database, as simulated
        /// bundles, or from the manifest.
        /// </summary>
        public enum EditorAssetMode
        {
            Database,
            Simulated,
            Manifest
        }

        public const string EDITOR_ASSET_MODE = "EditorAssetMode";

        public event Action<string> OnLoadStart;
        public event Action<string> OnLoadEnd;

        public event Action<float> OnProgress;
        public event Action OnComplete;

        /// <summary>
        /// Filled from JSON when it is present. If it is absent, CreateSources uses a default
        /// AssetBundlePathBuilder.
        /// </summary>
        [JsonProperty]
        private AssetBundlePathBuilder assetBundlePathBuilder;
        private IAssetBundleSource assetBundleSource;

        private readonly List<IAssetSource> sources = new List<IAssetSource>();

        private readonly AssetOperationHandler handler = new AssetOperationHandler();

        /// <summary>
        /// Subscribes once, so handler progress and completion are forwarded for the life of this
        /// loader.
        /// </summary>
        public AssetLoader()
        {
            this.handler.OnProgress += (progress) => { if(this.OnProgress != null) this.OnProgress(progress); };
            this.handler.OnComplete += () => { if(this.OnComplete != null) this.OnComplete(); };
        }

        /// <summary>
        /// Can come from JSON. Initialize creates an empty aggregator only when none was
        /// deserialized.
        /// </summary>
        [JsonProperty("aggregator")]
        public ManifestAggregator Aggregator { get; private set; }

        public float Progress { get { return this.handler.Progress; } }

        public bool IsLoading { get { return this.handler.IsLoading; } }

        /// <summary>
        /// Must run before any load or path lookup, because the sources are created here and the
        /// bundle methods need the manifest source.
        /// </summary>
        public void Initialize()
        {
            this.Aggregator = this.Aggregator ?? new ManifestAggregator();
            this.CreateSources();
        }

        public void UnloadUnusedAssets()
        {
            foreach(IAssetSource source in this.sources)
            {
                source.UnloadUnused();
            }
        }

        /// <summary>
        /// GetSourceForAsset throws when no source matches, so the exception is turned into false.
        /// </summary>
        public bool IsValidPath(string path)
        {
            try
            {
                return this.GetSourceForAsset(path) != null;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike IsValidPath, this lets the exception from an unmatched path propagate.
        /// </summary>
        public bool IsAssetAvailable(string name)
        {
            IAssetSource source = this.GetSourceForAsset(name);
            return source != null && source.IsAssetAvailable(name);
        }

        public T LoadAsset<T>(string assetPath) where T : UnityEngine.Object
        {
            T result = null;

            // A null or empty path returns null and raises no load events.
            if(!string.IsNullOrEmpty(assetPath))
            {
                this.InvokeLoadStartEvent(assetPath);

                IAssetSource source = this.GetSourceForAsset(assetPath);
                // Throws if no source contains the path.
                result = source.LoadImmediate<T>(assetPath);

                this.InvokeLoadEndEvent(assetPath);
            }

            return result;
        }

        public IAsyncAssetRequest LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
        {
            return this.LoadAssetAsync<T>(assetName, null);
        }

        public IAsyncAssetRequest LoadAssetAsync<T>(string assetPath, Action<T> callback) where T : UnityEngine.Object
        {
            IAsyncAssetRequest result = null;

            if(!string.IsNullOrEmpty(assetPath))
            {
                this.InvokeLoadStartEvent(assetPath);

                IAssetSource source = this.GetSourceForAsset(assetPath);
                // The end event is raised when the source finishes, just before the caller's
                // callback. A null callback only suppresses the caller notification.
                result = source.LoadAsync<T>(assetPath, (asset) =>
                {
                    this.InvokeLoadEndEvent(assetPath);

                    if(callback != null)
                    {
                        callback(asset);
                    }
                });
            }

            return result;
        }

        public AssetBundle GetBundle(string name)
        {
            return this.assetBundleSource.GetBundle(name);
        }

        public void LoadBundle(string name)
        {
            this.assetBundleSource.LoadBundle(name);
        }

        public void LoadBundleAsync(string name)
        {
            this.assetBundleSource.LoadBundleAsync(name);
        }

        public void UnloadBundle(string name)
        {
            this.assetBundleSource.ReleaseBundle(name);
        }

        private void InvokeLoadStartEvent(string asset)
        {
            if(this.OnLoadStart != null) this.OnLoadStart(asset);
        }

        private void InvokeLoadEndEvent(string asset)
        {
            if(this.OnLoadEnd != null) this.OnLoadEnd(asset);
        }

        /// <summary>
        /// The order matters: the manifest source is added first, so a path that both sources
        /// contain resolves to the bundle source, and Resources is the fallback.
        /// </summary>
        private void CreateSources()
        {
            AssetBundlePathBuilder pathBuilder = this.assetBundlePathBuilder ?? new AssetBundlePathBuilder();

            this.assetBundleSource = new ManifestAssetSource(this.handler, pathBuilder, this.Aggregator);
            this.sources.Add(this.assetBundleSource);

            this.sources.Add(new ResourcesAssetSource(this.handler));
        }

        /// <summary>
        /// Sources are checked in insertion order and the first one that contains the path wins. If
        /// none does, an exception is thrown.
        /// </summary>
        private IAssetSource GetSourceForAsset(string assetPath)
        {
            foreach(IAssetSource source in this.sources)
            {
                if(source.Contains(assetPath))
                {
                    return source;
                }
            }

            throw new Exception(string.Format("Unable to find source for asset at path: {0}", assetPath));
        }
    }
}
