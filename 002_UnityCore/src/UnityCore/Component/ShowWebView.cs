/*
 * ShowPage passes a web view popup config for the serialized targetURL to the popup service's
 * EnqueueInFront.
 */
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityEngine;

namespace UnityCore.Component
{
    public class ShowWebView : UnityCoreBehaviour
    {
        [SerializeField]
        private string targetURL;

        public void ShowPage()
        {
            GlobalState.Get<IPopupService>().EnqueueInFront(new WebViewPopupConfig() { URL = targetURL });
        }
         
    }
}
