/*
 * A synchronous operation that works on a state dictionary with a parameter dictionary and
 * SyncOpServices.
 */
using System.Collections.Generic;

namespace gs
{
    public interface SyncOp
    {
        void execute(IDictionary<string,object> state, IDictionary<string,object> parameters, SyncOpServices services); 
    }
}
