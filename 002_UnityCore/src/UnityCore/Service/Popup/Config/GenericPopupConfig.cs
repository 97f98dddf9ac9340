/*
 * Generic popup config that adds main text and affirmative button text.
 */
namespace UnityCore.Service.Popup.Config
{
	public class GenericPopupConfig : PopupConfig
	{
		public string mainText;
		public string affirmativeText;
	}
}
