/*
 * An async operation runs on a parameter dictionary and returns a response dictionary; its
 * callback delegate receives a response dictionary.
 */
using System.Collections.Generic;

namespace gs 
{
    public interface AsyncOp
    {
        IDictionary<string,object> execute(IDictionary<string, object> _params);
    }
    public delegate void AsyncOpCallback(IDictionary<string, object> response);
}
