/*
 * One popup: set up from a PopupConfig, then displayed, affirmed or closed, and hidden with a
 * completion action. It can also name the config for the next popup.
 */
using UnityEngine;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Popups
{
    public interface IPopup
    {
        PopupConfig PopupConfig { get; }
		
        PopupConfig NextPopup { get; }
		
        GameObject GameObject { get; }

        bool Hiding { get; }

        void Setup(PopupConfig config);

        void Display();
		
		void Affirmative();

        void Close();

        void Hide(System.Action action);
	}
}
