/*
 * Popup event that also carries a string identifier for the click.
 */
using UnityCore.Service.Popup.Popups;

namespace UnityCore.Service.Popup.Events
{
	public class PopupClickEvent : BasePopupEvent
	{
		public PopupClickEvent(IPopup popup, string identifier) : base(popup)
		{
			Identifier = identifier;
		}

		public string Identifier { get; private set; }
	}
}
