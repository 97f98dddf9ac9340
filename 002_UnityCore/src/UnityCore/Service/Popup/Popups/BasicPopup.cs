/*
 * Popup with no fields or setup of its own, typed to PopupConfig.
 */
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Popups
{
	public class BasicPopup : AbstractPopup<PopupConfig>
	{ }
}
