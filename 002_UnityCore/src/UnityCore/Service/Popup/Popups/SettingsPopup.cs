/*
 * Fills four Text fields, assigned in the inspector, from a SettingsPopupConfig during setup;
 * display, closing and the config's actions come from the base popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Popups
{
	/// <summary>
	/// Shows the strings of its config as given.
	/// </summary>
	public class SettingsPopup : AbstractPopup<SettingsPopupConfig>
	{
		[SerializeField]
		private Text bannerText = default(Text);

		[SerializeField]
		private Text userIDText = default(Text);

		[SerializeField]
		private Text appVersionText = default(Text);

		[SerializeField]
		private Text socialIDText = default(Text);

		public override void Setup(PopupConfig settingsConfig)
		{
			base.Setup(settingsConfig);

			// title is a field of the base PopupConfig, while the other three strings belong to
			// SettingsPopupConfig.
			bannerText.text = Config.title;
			userIDText.text = Config.userID;
			appVersionText.text = Config.appVersion;
			socialIDText.text = Config.socialID;
		}
	}
}
