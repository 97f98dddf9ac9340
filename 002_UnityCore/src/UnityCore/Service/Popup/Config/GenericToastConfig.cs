namespace UnityCore.Service.Popup.Config
{
	/// <summary>
	/// Inherits mainText, and GenericToast shows only that field.
	/// </summary>
	[DefaultPopupType(4)]
	public class GenericToastConfig : GenericPopupConfig
	{
	}
}
