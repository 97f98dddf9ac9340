/*
 * Inbox message model and its payload. Conversions round-trip through JSON: FromGenericObject
 * turns a raw dictionary into a Message, and GenericData does the reverse for data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityCore.Service.Inbox {
  [Serializable]
  public class MessageData {
    public string type;
    public string subType;
    public long quantity;
    public bool isFree;
  }

  [Serializable]
  public class Message {
    public string id;
    public string type;
    public string fromId;
    public string subject;
    public long timestamp;
    public MessageData data;

    public Dictionary<string, object> GenericData {
      // Built fresh on each read, so edits to the returned dictionary never reach data.
      get { return JsonConvert.DeserializeObject <Dictionary <string, object>>(JsonConvert.SerializeObject (data)); }
    }

    public static Message FromGenericObject (Dictionary <string, object> message) {
      return JsonConvert.DeserializeObject <Message>(JsonConvert.SerializeObject (message));
    }

    public static Message Create (string type, string subject, string itemType) {
      // itemType fills both the payload type and the subType.
      return new Message { type = type, subject = subject, data = new MessageData { type = itemType, subType = itemType } };
    }
  }
}
