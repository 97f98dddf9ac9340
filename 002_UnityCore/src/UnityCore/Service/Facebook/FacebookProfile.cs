/*
 * Tracks the player's FB login and mirrors it into GS.Api and the game's events. Initialize waits
 * for GSInitializedEvent, then OnGSInitialized calls FB.Init, and InitCallback resumes an existing
 * login through SetUserLoginValues. Manual logins go through LoginWithReadPermissions, whose
 * AuthCallback either calls SetUserLoginValues or queues a retry popup. SetUserLoginValues sets
 * ID, which can grant a connection reward and updates GS.Api.SocialId, then sends the token and
 * requests the userValues fields, dispatching a LoginEvent with the response. LogOut clears ID and
 * dispatches LogoutEvent.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using gs;
using gs.log;
using Newtonsoft.Json;
using UnityCore;
using UnityCore.Event;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Reward;

namespace UnityCore.Service.Facebook {
  public class FacebookProfile : IFacebookProfileService, ISharedService {

    private const string GS_FB_IDENTIFIER = "fbAccessToken";
    private const string LOGIN_BUTTON_REFERRER = "login_button";

    /// <summary>
    /// Profile field names read from JSON and joined with commas into the /me query, so
    /// {"id","name"} gives /me?fields=id,name.
    /// </summary>
    [JsonProperty("user_values")]
    private string [] userValues;

    private string id;
    private Logger logger;

    public FacebookProfile () { }

    public string ID {
      get { return this.id; }
      // A non-null ID grants the configured reward only if the user has never connected and the
      // quantity is above zero, and then marks the user as connected. SocialId becomes "fb" plus
      // the ID, or null on logout.
      private set {
        id = value;

        if (value != null) {
          IUserStateService userStateService = GlobalState.Get <IUserStateService> ();
          UnityCoreConfig config = UnityCoreConfig.Get ();

          if (!userStateService.hasConnectedFacebook && config.facebook.connectionRewardQuantity > 0) {
            GlobalState.Get <IRewardService> ().Apply (config.facebook.connectionRewardType, config.facebook.connectionRewardQuantity);
            userStateService.hasConnectedFacebook = true;
          }

          GS.Api.SocialId = "fb" + value;
        } else {
          GS.Api.SocialId = value;
        }
      }
    }

    public bool LoggedIn {
      get { return FB.IsLoggedIn;  }
    }

    public void Initialize () {
      GlobalState.Get <IEventService> ().AddEventHandler <GSInitializedEvent>(OnGSInitialized);
      logger = GlobalState.GetLogger (GetType());
   }

    public void LoginWithReadPermissions (Action<bool> callback) {
      IEventService eventService = GlobalState.Get <IEventService> ();
      BeginLoginEvent  loginEvent = new BeginLoginEvent ();
      loginEvent.SocialReferrer = LOGIN_BUTTON_REFERRER;

      eventService.Dispatch (loginEvent);

      FB.LogInWithReadPermissions (UnityCoreConfig.Get ().facebook.readPermissions, result =>
                                                                                    {
                                                                                      AuthCallback (result, callback);
                                                                                    }
                                  );
    }

    public void LoginWithPublishPermissions (Action<bool> callback) {
      FB.LogInWithPublishPermissions (UnityCoreConfig.Get ().facebook.publishPermissions, result =>
                                                                                          {
                                                                                            // Reports success only when the error text is empty
                                                                                            // and the user did not cancel.
                                                                                            callback (String.IsNullOrEmpty (result.Error) && !result.Cancelled);
                                                                                          }
                                     );
    }

    public void LogOut (Action <bool> callback) {
      FB.LogOut ();

      // Clearing ID resets GS.Api.SocialId to null before the GS.Api.Update call below.
      ID = null;

      GlobalState.Get <IEventService> ().Dispatch (new LogoutEvent ());

      GS.Api.Update ();

      if (callback != null) {
        // Always passes false, since the user is no longer logged in.
        callback (false);
      }
    }

    private void OnGSInitialized () {
      // Unsubscribes first, so a later GSInitializedEvent does not start the init again.
      GlobalState.Get <IEventService> ().RemoveEventHandler <GSInitializedEvent>(OnGSInitialized);

      if (!FB.IsInitialized) {
        FB.Init(InitCallback);
      }
    }

    private void InitCallback () {
      if (FB.IsInitialized) {
        if (!UnityEngine.Application.isEditor) {
          FB.ActivateApp ();
        }
      }

      if (FB.IsLoggedIn) {
        // A logged-in state found at init counts as an automatic login. SetUserLoginValues(false)
        // therefore leaves the LoginEvent's SocialReferrer null.
        GlobalState.Get <IEventService> ().Dispatch (new BeginLoginEvent ());

        SetUserLoginValues (false);
      }
    }

    private void SetUserLoginValues (bool manualLogin) {
      AccessToken userAccessToken = AccessToken.CurrentAccessToken;

      // Assigning ID runs the setter's reward and SocialId logic.
      ID = userAccessToken.UserId;

      logger.Debug(userAccessToken.UserId);

      foreach (string permission in userAccessToken.Permissions) {
        logger.Debug (permission);
      }

      // Stores the current token under the fbAccessToken identifier and pushes it before the
      // profile fields are requested.
      GS.Api.SetIdentifier (GS_FB_IDENTIFIER, userAccessToken.TokenString);
      GS.Api.Update ();

      FB.API ("/me?fields=" + String.Join(",", userValues), HttpMethod.GET, result =>
      {
        IEventService eventService = GlobalState.Get <IEventService> ();
        LoginEvent loginEvent = new LoginEvent (FB.IsLoggedIn, result.ResultDictionary);
        // Manual logins are tagged login_button, and automatic ones get a null referrer.
        loginEvent.SocialReferrer = manualLogin == false ? null : LOGIN_BUTTON_REFERRER;

        eventService.Dispatch (loginEvent);
      });
    }

    private void AuthCallback (ILoginResult loginResult, Action <bool> callback) {
      if (FB.IsLoggedIn) {
        SetUserLoginValues (true);

        PopupHelper.EnqueueGenericPopup("Connection Success!", "Connection successful!", PopupPriority.High);
      } else {
        // Logs the error text, or "Canceled" when the user cancelled.
        logger.Debug ("Login Failed: " + (!loginResult.Cancelled ? loginResult.Error : "Canceled"));

        List <Action> actions = new List <Action>();
        // Try Again restarts the whole read-permission login with the same callback, so that
        // callback runs once for each attempt.
        actions.Add (() => { LoginWithReadPermissions (callback); });
        PopupHelper.EnqueueGenericPopup ("Connection Failed", "Unable to connect.", "Try Again", actions, PopupPriority.High);
      }

      if (callback != null) {
        // Reports the current login state, after a success or failure popup has been queued.
        callback (FB.IsLoggedIn);
      }
    }
  }
}
