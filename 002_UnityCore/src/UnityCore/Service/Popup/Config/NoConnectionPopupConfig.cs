/*
 * Generic popup with fixed text and high priority. PopupManager puts it in place of a config whose
 * connectivity ping fails.
 */
namespace UnityCore.Service.Popup.Config
{
	public class NoConnectionPopupConfig : GenericPopupConfig
	{
		public NoConnectionPopupConfig()
		{
			title = "Not Connected";
			mainText = "Please check your connection and try again.";
			Type = PopupType.NO_CONNECTION;
			Priority = PopupPriority.High;
		}
	}
}
