using System;
using System.Collections.Generic;
using gs.data;

namespace gs.inbox
{
    /// <summary>
    /// The player's inbox, held by the server.
    /// </summary>
    public class GSInbox : Inbox
    {
        private readonly GSClient client;

        public GSInbox(GSClient client)
        {
            this.client = client;
        }

        public void Send(string id, string type, string subject, Dictionary<string, object> data, Action<bool> callback)
        {
            // A single recipient is sent as a one-element list.
            Send(new[] { id }, type, subject, data, callback);
        }

        public void Send(string[] ids, string type, string subject, Dictionary<string, object> data, Action<bool> callback)
        {
            // A null ids array throws here, before anything is sent.
            var parameters = Data.Obj("ids", new List<object>(ids), "type", type, "subject", subject, "data", data);
            client.Send("inboxSend", parameters, response => Answer(response, callback));
        }

        public void List(Action<List<object>> callback, bool newestFirst, int offset, int limit)
        {
            var parameters = Data.Obj("newestFirst", newestFirst, "offset", offset, "limit", limit);
            client.Send("inboxList", parameters, response =>
            {
                object messages;
                response.TryGetValue("messages", out messages);
                // The callback gets null when the answer holds no message list, as with an error
                // answer.
                callback(messages as List<object>);
            });
        }

        public void Del(List<string> messageIDs, Action<bool> callback)
        {
            client.Send("inboxDel", Data.Obj("ids", new List<object>(messageIDs)), response => Answer(response, callback));
        }

        /// <summary>
        /// Success means the answer has no error key. A null callback is allowed and skipped.
        /// </summary>
        private static void Answer(IDictionary<string, object> response, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(!response.ContainsKey("error"));
            }
        }
    }
}
