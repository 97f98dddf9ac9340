using UnityEngine;
using UnityEngine.SceneManagement;
using UnityCore.Service.Popup.Config;

namespace StoryCore.Service.Popup.Config {
    /// <summary>
    /// Display a GenericPopup that has the option of transitioning to a different scene
    /// on affirmative response.
    /// </summary>
    [UnityCore.Service.Popup.DefaultPopupType(PopupType.GENERIC_VARIANT)]
    public class GenericVariantPopupConfig : GenericPopupConfig {
        /// <summary>
        /// Both flags default to false, so a plain config shows neither the home button nor the
        /// affirmative button.
        /// </summary>
        public bool showHomeButton = false;
        public bool showAffirmativeButton = false;
    }
}
