/*
 * Static shortcuts that build popup configs and enqueue them on the popup service taken from
 * GlobalState. Overloads without a priority pass PopupPriority.Normal. Every title-and-text
 * overload uses the GENERIC type.
 */
using System;
using System.Collections.Generic;
using UnityCore.Service.Popup.Config;
using UnityCore.Utilities;

namespace UnityCore.Service.Popup
{
	public static class PopupHelper
	{
		/// <summary>
		/// Only the type is set, so the title and text fields stay null.
		/// </summary>
		public static void Enqueue(int popupType)
		{
			IPopupService popupService = GlobalState.Get<IPopupService>();
			popupService.Enqueue(new GenericPopupConfig {Type = popupType});
		}

		/// <summary>
		/// The service is looked up when the delay ends, not when this is called. The same config
		/// object is enqueued then, so any change made to it during the delay is seen.
		/// </summary>
		public static void EnqueueWithDelay(float delay, PopupConfig config)
		{
			Frame.AfterDelay(delay, delegate {
				GlobalState.Get<IPopupService>().Enqueue(config);
			});
		}

		public static void EnqueueGenericPopup(string title, string mainText)
		{
			EnqueueGenericPopup(title, mainText, PopupPriority.Normal);
		}

		public static void EnqueueGenericPopup(string title, string mainText, string affirmativeText, List<Action> affirmativeActions)
		{
			EnqueueGenericPopup(title, mainText, affirmativeText, affirmativeActions, PopupPriority.Normal);
		}

		/// <summary>
		/// Each call builds a new config, so calling twice with the same text queues two popups.
		/// </summary>
		public static void EnqueueGenericPopup(string title, string mainText, PopupPriority priority)
		{
			IPopupService popupService = GlobalState.Get<IPopupService>();
			popupService.Enqueue(new GenericPopupConfig {
				title = title,
				mainText = mainText,
				Type = PopupType.GENERIC,
				Priority = priority
			});
		}

		public static void EnqueueGenericPopup(string title, string mainText, string affirmativeText, List<Action> affirmativeActions, PopupPriority priority)
		{
			IPopupService popupService = GlobalState.Get<IPopupService>();
			popupService.Enqueue(new GenericPopupConfig {
				title = title,
				mainText = mainText,
				affirmativeText = affirmativeText,
				affirmativeActions = affirmativeActions,
				Type = PopupType.GENERIC,
				Priority = priority
			});
		}
	}
}
