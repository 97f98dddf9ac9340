/*
 * Reports whether a connection exists and pings asynchronously, returning the status as a bool.
 */
using System;

namespace UnityCore.Service.Connection
{
    public interface IConnectionService : ISharedService
    {
        bool Connected { get; }

        void Ping(Action<bool> statusCallback);
    }
}
