/*
 * Toggle component that logs the player in or out. LoginOrLogout dispatches a SocialClickEvent and
 * pings the connection service. When connected, it calls LogOut or LoginWithReadPermissions
 * according to the current state, passing ProcessNewStateChange as the callback. Without a
 * connection it puts a no-connection popup at the front of the queue. Initialize sets the starting
 * state from LoggedIn.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityCore.Component;
using UnityCore.Event;
using UnityCore.Service;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Facebook {
  public class LoginOrLogoutOfFacebook : ToggleOnStateChange {
    public LoginOrLogoutOfFacebook () { }

    public void LoginOrLogout () {
      GlobalState.Get <IEventService> ().Dispatch <SocialClickEvent>(new SocialClickEvent ());

      Action < bool > connectCallback = connected => {
        if (connected) {
          IFacebookProfileService fbProfileService = GlobalState.Get <IFacebookProfileService> ();

          if (fbProfileService.LoggedIn) {
            fbProfileService.LogOut (ProcessNewStateChange);
          } else {
            fbProfileService.LoginWithReadPermissions (ProcessNewStateChange);
          }
        } else {
          GlobalState.Get <IPopupService> ().EnqueueInFront(new NoConnectionPopupConfig ());
        }
      };

      // The login or logout choice runs only inside the ping callback.
      GlobalState.Get <IConnectionService>().Ping (connectCallback);
    }

    protected override void Initialize () {
      ProcessStateChange(GlobalState.Get <IFacebookProfileService>().LoggedIn);
    }
  }
}
