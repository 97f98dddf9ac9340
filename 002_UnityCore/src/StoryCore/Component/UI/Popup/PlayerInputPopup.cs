/*
 * Base for popups that ask the player for a value and store it in an Ink variable. Setup copies
 * the story, chapter data, variable name and prompt from the config. It adds SetInkVariable to the
 * close actions, so the write happens on close. Subclasses write the variable, then call base,
 * which reads it back, records it as user input and sends its text to SendAnalyticsEvent.
 */
using Ink.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using StoryCore.Service.Popup.Config;
using StoryCore.State;
namespace StoryCore.Component.UI.Popup {
    /// <summary>
    /// View for popup input instances. Uses template method pattern to define SetInkVariable and
    /// trigger related analytics events.
    /// </summary>
    public abstract class PlayerInputPopup : AbstractPopup<PlayerInputPopupConfig> {

        [SerializeField]
        private Text prompt;
        protected global::Ink.Runtime.Story inkStory;
        protected ChapterData chapterData;
        protected string variableName;

        public override void Setup(PopupConfig config) {
            base.Setup(config);
            inkStory = Config.inkStory;
            chapterData = Config.chapterData;
            variableName = Config.variableName;
            prompt.text = Config.promptText;
            Config.closeActions.Add(SetInkVariable);
        }

        protected virtual void SetInkVariable() {
			var data = inkStory.variablesState[variableName];
            chapterData.AddUserInput(data);
            SendAnalyticsEvent(data.ToString());
        }

        protected abstract void SendAnalyticsEvent(string data);

    }
}
