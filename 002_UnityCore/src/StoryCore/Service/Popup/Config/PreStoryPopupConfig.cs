/*
 * Popup config that defaults to the PRE_STORY type and carries the story it is opened for.
 */
using StoryCore.Model;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Service.Popup.Config
{
    [DefaultPopupType(PopupType.PRE_STORY)]
    public class PreStoryPopupConfig : PopupConfig
    {
        public PreStoryPopupConfig() : base() { }

        public Story Story { get; set; }
    }
}
