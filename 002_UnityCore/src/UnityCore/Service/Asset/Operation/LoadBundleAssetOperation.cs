namespace UnityCore.Service.Asset.Operation
{
    using UnityEngine;

    /// <summary>
    /// Loads one asset asynchronously from a named, already loaded bundle. On completion it stores
    /// the asset on the request and invokes the request's callback.
    /// </summary>
    public sealed class LoadBundleAssetOperation : BaseAssetOperation
    {
        private readonly IAsyncAssetRequest assetRequest;
        private readonly string bundleName;
        private AssetBundleRequest resourceRequest;

        public LoadBundleAssetOperation(IAsyncAssetRequest request, string bundleName)
        {
            this.assetRequest = request;
            this.bundleName = bundleName;
        }

        protected override void BeginOperation()
        {
            // The asset name is the part of the path after the last slash. For example,
            // "ui/icons/coin" gives "coin". A path with no slash gives -1 + 1 = 0, so the whole
            // path is used.
            int lastIndex = this.assetRequest.AssetPath.LastIndexOf("/");
            string assetName = this.assetRequest.AssetPath.Substring(lastIndex + 1);
            // The bundle is looked up when the operation begins, so it must be loaded by then,
            // typically by a prerequisite operation.
            AssetBundle bundle = GlobalState.Get<IAssetService>().GetBundle(this.bundleName);

            this.resourceRequest = bundle.LoadAssetAsync(assetName, this.assetRequest.AssetType);
        }

        protected override bool UpdateOperation()
        {
            return !this.resourceRequest.isDone;
        }

        protected override void CompleteOperation()
        {
            // A request that never began leaves the asset null before the callback runs.
            this.assetRequest.Asset = this.resourceRequest == null ? null : this.resourceRequest.asset;
            this.assetRequest.InvokeCallback();
        }
    }
}
