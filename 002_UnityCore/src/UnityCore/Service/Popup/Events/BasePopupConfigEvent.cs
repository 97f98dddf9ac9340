/*
 * Event base that holds a popup config set at construction. It is used for enqueue and skip
 * events, which are raised before any popup object exists.
 */
using UnityCore.Event;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Events
{
	public class BasePopupConfigEvent : IPopupConfigEvent, IGameEvent
	{
		public BasePopupConfigEvent(PopupConfig config)
		{
			PopupConfig = config;
		}

		public PopupConfig PopupConfig { get; private set; }
	}
}
