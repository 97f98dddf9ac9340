namespace UnityCore.Service.Asset.Operation
{
    using UnityEngine;

    /// <summary>
    /// Loads an asset asynchronously from Resources by the request's path and type, then stores it
    /// on the request and invokes the callback.
    /// </summary>
    public sealed class LoadResourcesAssetOperation : BaseAssetOperation
    {
        private readonly IAsyncAssetRequest assetRequest;
        private ResourceRequest resourceRequest;

        public LoadResourcesAssetOperation(IAsyncAssetRequest request)
        {
            this.assetRequest = request;
        }

        protected override void BeginOperation()
        {
            // The path is passed unchanged, so it must be relative to a Resources folder.
            this.resourceRequest = Resources.LoadAsync(this.assetRequest.AssetPath, this.assetRequest.AssetType);
        }

        protected override bool UpdateOperation()
        {
            return !this.resourceRequest.isDone;
        }

        protected override void CompleteOperation()
        {
            // Assumes the operation began. Unlike the bundle operation, there is no null check for
            // a request that was never created.
            this.assetRequest.Asset = this.resourceRequest.asset;
            this.assetRequest.InvokeCallback();
        }
    }
}
