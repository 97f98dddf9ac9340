using System.Collections.Generic;

namespace gs.backend
{
    /// <summary>
    /// What the client sends through a Backend: an operation and its parameters. The backend
    /// answers through BackendDelegate.onResponse with the same Id; an answer holding "error"
    /// reports a failure.
    /// </summary>
    public class Request
    {
        public uint Id { get; private set; }

        public string Operation { get; private set; }

        public IDictionary<string, object> Parameters { get; private set; }

        public Request(uint id, string operation, IDictionary<string, object> parameters)
        {
            Id = id;
            Operation = operation;
            Parameters = parameters;
        }
    }
}
