/*
 * Puts the Android subscription info popup at the front of the popup queue when Launch is called.
 */
using UnityCore;
using UnityCore.Service.Popup.Config;
using VeltaTor.Service.Popup;

namespace VeltaTor.Components.UI.Popup
{
	public class LaunchSubscriptionPolicy : UnityCore.UnityCoreBehaviour
	{
		public void Launch()
		{
			GlobalState.Get<UnityCore.Service.Popup.IPopupService>().EnqueueInFront(new PopupConfig { Type = PopupType.SUBSCRIPTION_ANDROID_INFO });
		}
	}
}
