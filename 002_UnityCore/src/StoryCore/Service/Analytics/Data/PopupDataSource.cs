/*
 * Base for popup analytics sources: its protected provider reports a popup's type as the name of
 * the popup's GameObject, and each subclass inherits that key.
 */
using System;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Popup.Events;

namespace StoryCore.Service.Analytics.Data {
	public abstract class PopupDataSource : AnalyticsDataSource {
		private const String POPUP_TYPE = "popup_cd";

		[DataProvider(POPUP_TYPE)]
		protected Object PopupType(BasePopupEvent gameEvent) {
			return gameEvent.Popup.GameObject.name;
		}
	}
}
