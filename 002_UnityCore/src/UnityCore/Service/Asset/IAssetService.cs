/*
 * Shared asset service that loads assets by path, either at once or asynchronously, and loads,
 * gets and unloads asset bundles. It reports loading through start and end events carrying a
 * string, a float progress event and a completion event.
 */
using System;
using UnityEngine;
using UnityCore.Service.Asset.Source;

namespace UnityCore.Service.Asset
{
	public interface IAssetService : ISharedService
    {
		event Action<string> OnLoadStart;
		event Action<string> OnLoadEnd;
		event Action<float> OnProgress;
		event Action OnComplete;

		float Progress { get; }
		bool IsLoading { get; }
		ManifestAggregator Aggregator { get; }

		void UnloadUnusedAssets();

		bool IsValidPath(string path);
		bool IsAssetAvailable(string name);
		/// <summary>
		/// T is limited to UnityEngine.Object subclasses, so plain C# types cannot be loaded
		/// through the asset service.
		/// </summary>
		T LoadAsset<T>(string assetPath) where T : UnityEngine.Object;
		IAsyncAssetRequest LoadAssetAsync<T>(string assetPath) where T : UnityEngine.Object;
		/// <summary>
		/// This overload adds a typed Action&lt;T&gt; callback, the same shape
		/// IAssetSource.LoadAsync takes.
		/// </summary>
		IAsyncAssetRequest LoadAssetAsync<T>(string assetPath, Action<T> callback) where T : UnityEngine.Object;

		AssetBundle GetBundle(string name);
		void LoadBundle(string name);
		void LoadBundleAsync(string name);
		void UnloadBundle(string name);
    }
}
