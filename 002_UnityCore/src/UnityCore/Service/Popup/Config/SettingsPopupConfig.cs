/*
 * Settings popup config that carries userID, appVersion and socialID strings.
 */
namespace UnityCore.Service.Popup.Config {
	[DefaultPopupType(PopupType.SETTINGS)]
	public class SettingsPopupConfig : PopupConfig {
		public string userID;
		public string appVersion;
		public string socialID;
	}
}
