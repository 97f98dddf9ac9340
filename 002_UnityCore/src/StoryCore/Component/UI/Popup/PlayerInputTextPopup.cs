/*
 * Text variant of the input popup: the placeholder shows the variable's current value, and on
 * close non-empty input replaces it. Empty input leaves the variable unchanged, and base still
 * records and reports the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Analytics;
using UnityCore.Service.Popup.Config;
using StoryCore.Service.Analytics.Events;
namespace StoryCore.Component.UI.Popup {
    public class PlayerInputTextPopup : PlayerInputPopup {

        [SerializeField]
        private InputField inputField;

        public override void Setup(PopupConfig config) {
            base.Setup(config);
            (inputField.placeholder as Text).text = inkStory.variablesState[variableName].ToString();
        }

        protected override void SetInkVariable() {
            if (!string.IsNullOrEmpty(inputField.text)) {
                inkStory.variablesState[variableName] = inputField.text;
                chapterData.variables = inkStory.state.variablesState.jsonToken;
            }
            base.SetInkVariable();
        }

        protected override void SendAnalyticsEvent(string data) {
            // The text goes in a later argument position than in the avatar popup's call.
            ChapterUpdateEvent.Dispatch(null, false, null, data);
        }

    }
}
