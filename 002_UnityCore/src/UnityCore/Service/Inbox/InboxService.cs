/*
 * Keeps a local cache of inbox messages keyed by id and forwards send, list and delete calls to
 * GS.Api.inbox. Initialize fetches the list once without a callback. GetMessages stores each
 * result through ProcessMessages before passing the raw list to the caller, if there is one.
 */
using System;
using System.Collections.Generic;
using gs;
using gs.log;

namespace UnityCore.Service.Inbox {
  public class InboxService : IInboxService, ISharedService {

    private Logger logger;
    private readonly Dictionary <string, Message> messages = new Dictionary < string, Message > ();

    public InboxService () { }

    /// <summary>
    /// Returns the live dictionary, so callers see later updates and can also change it.
    /// </summary>
    public Dictionary<string, Message> Messages {
      get { return messages; }
    }

    public void Initialize () {
      logger = GlobalState.GetLogger (GetType ());

      GetMessages (null);
    }

    public void SendMessage (string id, Message message, Action <bool> callback) {
      GS.Api.inbox.Send (id, message.type, message.subject, message.GenericData, callback);
    }

    public void SendMessage (string [] ids, Message message, Action <bool> callback) {
      GS.Api.inbox.Send (ids, message.type, message.subject, message.GenericData, callback);
    }

    public void GetMessages (Action <List <object>> callback) {
      GS.Api.inbox.List (results =>
                         {
                           ProcessMessages (results);

                           if (callback != null) {
                             callback(results);
                           }
                         }, false, 0, 0
                        );
    }

    public void DeleteMessage (string messageID, Action < bool > callback) {
      List< string > messageIDs = new List< string > ();
      messageIDs.Add (messageID);

      DeleteMessages (messageIDs, callback);
    }

    /// <summary>
    /// Entries leave the cache before the remote delete reports back, so a failed delete still
    /// hides them until a later GetMessages stores them again.
    /// </summary>
    public void DeleteMessages (List< string > messageIDs, Action< bool > callback) {
      foreach (string messageID in messageIDs) {
        messages.Remove(messageID);
      }

      GS.Api.inbox.Del (messageIDs, callback);
    }

    protected void ProcessMessages (List <object> results) {
      if (results != null) {
        foreach (Dictionary <string, object> message in results) {
          // Each raw entry must be a string-keyed dictionary holding an id, and an entry with an
          // id already cached replaces the old one. A null result is only logged and leaves the
          // cache unchanged.
          messages[message["id"] as string] = Message.FromGenericObject (message);
        }
      } else {
        logger.Warn ("Player inbox failed to get messages");
      }
    }
  }
}
