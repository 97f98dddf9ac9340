/*
 * A game event that carries a PopupConfig.
 */
using UnityCore.Event;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Events
{
	public interface IPopupConfigEvent : IGameEvent
	{
		PopupConfig PopupConfig { get; }
	}
}
