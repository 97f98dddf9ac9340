/*
 * Adds a click identifier, read from a PopupClickEvent, alongside the popup type that the
 * PopupDataSource base already supplies.
 */
using System;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Popup.Events;

namespace StoryCore.Service.Analytics.Data {
	public class PopupClickDataSource : PopupDataSource {
		private const String BUTTON_IDENTIFIER = "click_cd";

		[DataProvider(BUTTON_IDENTIFIER)]
		private Object ButtonIdentifier(PopupClickEvent gameEvent) {
			return gameEvent.Identifier;
		}
	}
}
