/*
 * Carries the result of the profile request made after login. Success is the login state when the
 * response arrives, Data is the response dictionary, and SocialReferrer is set after construction.
 */
using System.Collections.Generic;
using UnityCore.Event;
using UnityCore.Service.Analytics.Events;

namespace UnityCore.Service.Facebook {
  public class LoginEvent : IGameEvent, ISocialReferrerEvent {

    public LoginEvent (bool success, IDictionary <string, object> data) {
      this.Success = success;
      this.Data = data;
    }

    public string SocialReferrer {
      get;
      set;
    }

    public bool Success { get; private set;  }

    public IDictionary <string, object> Data { get; private set; }
  }
}
