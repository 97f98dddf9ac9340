/*
 * Generic popup config whose default popup type is the generic toast.
 */
namespace UnityCore.Service.Popup.Config
{
	[DefaultPopupType(PopupType.GENERIC_TOAST)]
	public class GenericToastConfig : GenericPopupConfig
	{
	}
}
