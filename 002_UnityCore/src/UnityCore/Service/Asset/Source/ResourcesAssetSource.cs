/*
 * Loads assets straight from Unity's Resources folders, with no bundles or reference counting;
 * async loads go to the AssetOperationHandler as LoadResourcesAssetOperation.
 */
using System.Collections.Generic;
using UnityCore.Service.Asset.Operation;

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

		/// <summary>
		/// Claims every path without checking that a resource exists, so a missing one only shows
		/// up at load time.
		/// </summary>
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

		readonly List<string> extensions = new List<string>()
		{
			"png", "prefab", "asset", "anim",
			"controller",
			"mp3", "ogg", "wav",
			"json", "txt",
			"xml"
		};
	}
}
