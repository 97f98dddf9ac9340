/*
 * Shows a generic popup whose banner, body text and two optional buttons come from the config.
 * Transition is public and takes no arguments, so a button can call it; it loads the Hub scene and
 * then closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Scene;
using StoryCore.Service.Popup.Config;

namespace StoryCore.Component.UI.Popup {
    /// <summary>
    /// Display a GenericPopup that has the option of transitioning to a different scene
    /// on affirmative response.
    /// </summary>
    public class GenericVariantPopup : AbstractPopup<GenericVariantPopupConfig> {

        [SerializeField]
        private Text bannerText;
        [SerializeField]
        private Text mainText;
        [SerializeField]
        private GameObject homeButton;
        [SerializeField]
        private GameObject affirmativeButton;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);
            bannerText.text = Config.title;
            mainText.text = Config.mainText;
            // Both buttons stay hidden unless the config sets them, as those fields start false.
            homeButton.SetActive(Config.showHomeButton);
            affirmativeButton.SetActive(Config.showAffirmativeButton);
        }

        public void Transition() {
            GlobalState.Get<ISceneService>().TransitionToScene("Hub");
            Close();
        }
    }

}
