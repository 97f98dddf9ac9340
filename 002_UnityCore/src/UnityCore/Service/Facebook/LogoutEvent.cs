/*
 * Marker event dispatched by FacebookProfile.LogOut after the ID has been cleared.
 */
using UnityCore.Event;

namespace UnityCore.Service.Facebook {
  public class LogoutEvent : IGameEvent {

    public LogoutEvent () { }
  }
}
