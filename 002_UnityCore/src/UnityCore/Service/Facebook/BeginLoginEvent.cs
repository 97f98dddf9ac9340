/*
 * Event dispatched when a login attempt begins; SocialReferrer records the source of the attempt
 * and can stay null.
 */
using UnityCore.Event;
using UnityCore.Service.Analytics.Events;

namespace UnityCore.Service.Facebook {
  public class BeginLoginEvent : IGameEvent, ISocialReferrerEvent {

    public BeginLoginEvent () { }

    public string SocialReferrer {
      get;
      set;
    }
  }
}
