/*
 * Popup config that defaults to the CATEGORY type and carries the hub category whose stories
 * CategoryPopup lists.
 */
using StoryCore.Enums;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Service.Popup.Config
{
    [DefaultPopupType(PopupType.CATEGORY)]
    public class CategoryPopupConfig : PopupConfig
    {
        public CategoryPopupConfig() : base() { }

        public HubCategories Category { get; set; }
    }
}
