namespace UnityCore.Service.Popup.Config
{
	/// <summary>
	/// URL is the page the web view popup is given.
	/// </summary>
	[DefaultPopupType(5)]
	public class WebViewPopupConfig : PopupConfig
	{
		public string URL;
	}
}
