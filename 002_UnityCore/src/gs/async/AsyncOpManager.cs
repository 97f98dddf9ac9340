using System;
using System.Collections.Generic;

namespace gs.@async 
{
    /*!
     * Service for performing long running operations that do not affect local state - use this to trigger entropy generations.
     */
    public interface AsyncOpManager
    {
        /**
         * Call an async op that does not affect local state.
         * 
         * @param name Name of Cloudcode operation to perform
         * @param data Data to pass to cloudcode operation
         * @param callback Optional argument to specify callback to apply results to
         */
        AsyncOpHandler AsyncOp(String name, IDictionary<String,object> data = null, AsyncOpCallback callback = null);
    }
}
