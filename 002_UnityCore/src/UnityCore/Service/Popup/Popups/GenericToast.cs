/*
 * Toast popup that sets only the main text from its config in Setup; it has no title or button
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Popups
{
	public class GenericToast : AbstractPopup<GenericToastConfig>
	{
		[SerializeField]
		private Text mainText = default(Text);

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			mainText.text = Config.mainText;
		}
	}
}
