/*
 * Source of assets by path: checks containment and availability, loads immediately or
 * asynchronously with a callback, and unloads unused assets.
 */
using System;
using Object = UnityEngine.Object;

namespace UnityCore.Service.Asset.Source
{
    public interface IAssetSource
    {
        bool Contains(string assetPath);
        bool IsAssetAvailable(string assetPath);
        T LoadImmediate<T>(string assetPath) where T : Object;
		IAsyncAssetRequest LoadAsync<T>(string assetPath, Action<T> callback)where T : Object;
        void UnloadUnused();
    }
}
