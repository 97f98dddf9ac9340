/*
 * Event base for a popup object. It does not store PopupConfig; each read goes through the popup,
 * so the value is whatever the popup holds at that moment.
 */
using UnityCore.Event;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;

namespace UnityCore.Service.Popup.Events
{
	public class BasePopupEvent : IPopupConfigEvent, IGameEvent
	{
		public BasePopupEvent(IPopup popup)
		{
			Popup = popup;
		}

		public IPopup Popup { get; private set; }

		public PopupConfig PopupConfig { get { return Popup.PopupConfig; } }
	}
}
