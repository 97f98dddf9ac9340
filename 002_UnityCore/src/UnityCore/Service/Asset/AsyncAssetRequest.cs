namespace UnityCore.Service.Asset
{
    using System;
    using UnityEngine;
    using UnityEngine.Assertions;

    /// <summary>
    /// Holds one async asset load: the path and type to load, the loaded asset, and the typed
    /// callback the operations call when done.
    /// </summary>
    public sealed class AsyncAssetRequest<T> : IAsyncAssetRequest where T : UnityEngine.Object
    {
        public UnityEngine.Object Asset { get; set; }
        public Action<T> Callback { get; set; }
        public string AssetPath { get; set; }
        public Type AssetType { get; set; }

        public void InvokeCallback()
        {
            if(this.Callback != null)
            {
                // The as-cast hands the callback null when the asset is missing or not of type T.
                this.Callback(this.Asset as T);
            }
        }
    }
}
