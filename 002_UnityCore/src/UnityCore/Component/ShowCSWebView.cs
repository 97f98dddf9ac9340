/*
 * Builds a query string with the app version, player id, client id, device and OS, passes a web
 * view popup for it to EnqueueInFront, and then closes the parent SettingsPopup.
 */
using gs;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using UnityEngine;

namespace UnityCore.Component
{
    public class ShowCSWebView : UnityCoreBehaviour
    {
        [SerializeField]
        private string BaseURL;

        public void ShowPage()
        {
            string version = "version=" + Application.version;
            // A null SocialId becomes Guest; otherwise its first two characters are dropped, so
            // 'xy123' gives fbid=123.
            string id = "fbid=" + (GS.Api.SocialId == null ? "Guest" : GS.Api.SocialId.Remove(0, 2));
            string clientId = "clientId=" + GS.Api.ClientId;
            string device = "device=" + SystemInfo.deviceModel;
            string os = "os=" + SystemInfo.operatingSystem;

            string finalURL = string.Format("{0}?{1}&{2}&{3}&{4}&{5}", BaseURL, version, id, clientId, device, os);


            GlobalState.Get<IPopupService>().EnqueueInFront(new WebViewPopupConfig() { URL = finalURL });
            GetComponentInParent<SettingsPopup>().Close();
            
        }

    }
}
