using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup
{
	public interface IPopupService : ISharedService
	{
		/// <summary>
		/// Gets if there is a Popup awaiting display.
		/// </summary>
		bool Showing { get; }
		
        /// <summary>
        /// The popup currently set up; its PopupConfig gives its type and settings.
        /// </summary>
        IPopup CurrentPopup { get; }

        /// <summary>
        /// Enqueue a popup based on a PopupConfig
        /// </summary>
        void Enqueue(PopupConfig config);

		/// <summary>
		/// Places the popup in the front of the queue
		/// </summary>
		void EnqueueInFront(PopupConfig config);

    }
}
