/*
 * Config for the web view popup type, carrying a URL string.
 */
namespace UnityCore.Service.Popup.Config
{
	[DefaultPopupType(PopupType.WEB_VIEW)]
	public class WebViewPopupConfig : PopupConfig
	{
		public string URL;
	}
}
