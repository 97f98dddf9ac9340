using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Model;
using StoryCore.State;

namespace StoryCore.Service.Popup.Config {

    /// <summary>
    /// Configuration for end of story popup. Launched from the chapter state.
    /// </summary>
    [DefaultPopupType(PopupType.END_OF_STORY)]
    public class EndOfStoryPopupConfig : PopupConfig {
        /// <summary>
        /// Set by the code that launches this popup. Setup reads its chapters, id and the user's
        /// like state.
        /// </summary>
        public Story StoryData { get; set; }
        public ChapterData ChapterState { get; set; }
    }
}
