namespace UnityCore.Service.Asset.Operation
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Loads an asset bundle from a file asynchronously and passes the bundle to a callback on
    /// completion.
    /// </summary>
    public sealed class LoadAssetBundleOperation : BaseAssetOperation
    {
        private readonly Action<AssetBundle> callback;
        private readonly Func<string> pathGetter;
        private AssetBundleCreateRequest request;

        public LoadAssetBundleOperation(Func<string> pathGetter, Action<AssetBundle> callback)
        {
            this.pathGetter = pathGetter;
            this.callback = callback;
        }

        protected override void BeginOperation()
        {
            // The path is computed when the operation begins, not when it is built, so it can
            // depend on work a prerequisite finishes first.
            this.request = AssetBundle.LoadFromFileAsync(this.pathGetter());
        }

        protected override bool UpdateOperation()
        {
            return !this.request.isDone;
        }

        protected override void CompleteOperation()
        {
            // If the request was never created, for example because the operation was canceled
            // before it began, the callback receives null.
            this.callback(this.request == null ? null : this.request.assetBundle);
        }
    }
}
