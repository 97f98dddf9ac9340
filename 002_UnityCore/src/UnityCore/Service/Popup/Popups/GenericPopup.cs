/*
 * Popup that copies its config's title and main text into Text labels in Setup. The button label
 * keeps its prefab text when affirmativeText is null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Popups
{
	public class GenericPopup : AbstractPopup<GenericPopupConfig>
	{
		[SerializeField]
		private Text bannerText = default(Text);

		[SerializeField]
		private Text mainText = default(Text);

		[SerializeField]
		private Text affirmativeText = default(Text);

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			bannerText.text = Config.title;
			mainText.text = Config.mainText;

			if (Config.affirmativeText != null)
			{
				affirmativeText.text = Config.affirmativeText;
			}
		}
	}
}
