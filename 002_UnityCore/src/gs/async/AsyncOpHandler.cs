namespace gs.@async 
{
    /// <summary>
    /// Handle returned by Client.AsyncOp and AsyncOpManager.AsyncOp.
    /// </summary>
    public interface AsyncOpHandler
    {
        /**
         * Called to cancel the async operation - prevent callback being made with response.
         */
        void Cancel();
    }
}
