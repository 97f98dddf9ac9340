namespace UnityCore.Service.Asset.Operation
{
    /// <summary>
    /// Does no loading work. It finishes on the first update and invokes the request's callback
    /// with whatever asset the request already holds.
    /// </summary>
    public sealed class LoadDatabaseAssetOperation : BaseAssetOperation
    {
        private readonly IAsyncAssetRequest assetRequest;

        public LoadDatabaseAssetOperation(IAsyncAssetRequest request)
        {
            this.assetRequest = request;
        }

        protected override void BeginOperation() { }

        protected override bool UpdateOperation()
        {
            return false;
        }

        protected override void CompleteOperation()
        {
            this.assetRequest.InvokeCallback();
        }
    }
}
