/*
 * Inbox service with a string-keyed message dictionary. It fetches messages as a List<object>,
 * deletes one or many by id, and sends a message to one id string or an array of ids. Each call
 * reports through a callback.
 */
using System.Collections.Generic;
using System;

namespace UnityCore.Service.Inbox
{
    public interface IInboxService : ISharedService
    {
        Dictionary<string, Message> Messages { get; }

        void GetMessages(Action<List<object>> callback);
        void DeleteMessage(string messageID, Action<bool> callback);
        void DeleteMessages(List<string> messageIDs, Action<bool> callback);
        void SendMessage(string ids, Message message, Action<bool> callback);

        void SendMessage(string[] ids, Message message, Action<bool> callback);
    }
}
