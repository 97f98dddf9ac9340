using System;

namespace gs.connection.checker
{
    /// <summary>
    /// Sent with Client.OnConnectionStatusChange: whether the backend can be reached.
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
        public bool ConnectionAvailable { get; set; }
    }
}
