namespace UnityCore.Service.Popup.Config {
	/// <summary>
	/// Carries the identity and version strings the settings popup displays.
	/// </summary>
	[DefaultPopupType(1)]
	public class SettingsPopupConfig : PopupConfig {
		public string userID;
		public string appVersion;
		public string socialID;
	}
}
