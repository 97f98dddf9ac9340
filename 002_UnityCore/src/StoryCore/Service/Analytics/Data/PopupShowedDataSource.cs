/*
 * Records where a shown popup was opened from, on top of the inherited popup type.
 */
using System;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Popup.Events;
using UnityEngine.EventSystems;

namespace StoryCore.Service.Analytics.Data {
	public class PopupShowedDataSource : PopupDataSource {
		private const String POPUP_SOURCE = "src";

		[DataProvider(POPUP_SOURCE)]
		private Object PopupSource(PopupDisplayedEvent gameEvent) {
			// Uses the name of the UI object that the current EventSystem has selected at the
			// moment the event is read; with nothing selected the value is an empty string, not
			// null.
			var source = String.Empty;
			var selectedGameObject = EventSystem.current.currentSelectedGameObject;
			if (selectedGameObject != null) {
				source = selectedGameObject.name;
			}

			return source;
		}
	}
}
