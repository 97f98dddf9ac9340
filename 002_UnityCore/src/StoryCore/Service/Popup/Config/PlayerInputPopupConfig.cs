/*
 * Data an input popup reads in Setup: the Ink story, the chapter data that receives the input, the
 * variable to set and the prompt text.
 */
using Ink.Runtime;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.State;

namespace StoryCore.Service.Popup.Config {
    /// <summary>
    /// Configuration for popup player input instances
    /// </summary>
    [DefaultPopupType(PopupType.PLAYER_INPUT_TEXT)]
    public class PlayerInputPopupConfig : PopupConfig {
        public Ink.Runtime.Story inkStory;
        public ChapterData chapterData;
        public string variableName;
        public string promptText;

    }
}
