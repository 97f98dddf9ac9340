using System;
using System.Collections.Generic;

namespace gs.inbox
{
    /// <summary>
    /// Messages between players. A message is a dictionary with "id", "type", "fromId",
    /// "subject", "timestamp" (seconds since the Unix epoch) and "data".
    /// </summary>
    public interface Inbox
    {
        /// <summary>
        /// The callback receives whether the message was delivered.
        /// </summary>
        void Send(string id, string type, string subject, Dictionary<string, object> data, Action<bool> callback);

        void Send(string[] ids, string type, string subject, Dictionary<string, object> data, Action<bool> callback);

        /// <summary>
        /// The callback receives the player's messages, oldest first unless newestFirst, skipping
        /// offset of them and giving at most limit (0 gives all); it receives null on failure.
        /// </summary>
        void List(Action<List<object>> callback, bool newestFirst, int offset, int limit);

        void Del(List<string> messageIDs, Action<bool> callback);
    }
}
