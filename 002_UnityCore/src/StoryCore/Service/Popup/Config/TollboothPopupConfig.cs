/*
 * Popup config that defaults to the TOLLBOOTH type and carries a tier string.
 */
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Service.Popup.Config
{
    [DefaultPopupType(PopupType.TOLLBOOTH)]
    public class TollboothPopupConfig : PopupConfig
    {
        public TollboothPopupConfig() : base() { }

        public string Tier { get; set; }
    }
}
