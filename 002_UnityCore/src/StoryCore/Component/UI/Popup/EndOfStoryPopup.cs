/*
 * Configures the end-of-story popup from the scene handler's current chapter index. If another
 * chapter follows, the continue button shows. Its affirmative action queues a pre-story popup for
 * the same story, whose close moves the player to the Hub scene. Otherwise the body text becomes
 * endOfStoryText. The like banner is set up for the story in both cases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Analytics;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using StoryCore.Service;
using StoryCore.Service.Popup.Config;
using UnityCore.Service.Scene;


namespace StoryCore.Component.UI.Popup {
    public class EndOfStoryPopup : AbstractPopup<EndOfStoryPopupConfig> {

        [SerializeField]
        private GameObject continueButton;
        [SerializeField]
        private LikeStory rateStoryBanner;
        [SerializeField]
        private Text mainText;

        [SerializeField]
        private string endOfStoryText ="You've reached the end (for now). Check back later for more chapters!";

        public override void Setup(PopupConfig config) {
            base.Setup(config);
            long currentChapter = (GlobalState.Get<ISceneService>() as SCSceneHandler).CurrentChapterIndex;

            // With 5 chapters, index 3 gives 4 < 5 and shows Continue; index 4 gives 5 < 5, which
            // is false.
            bool needsNextChapter = currentChapter + 1 < Config.StoryData.chapters.Count;
            continueButton.SetActive(needsNextChapter);
            if (needsNextChapter) {
                // Replaces any affirmative actions already on the config.
                Config.affirmativeActions = new List<System.Action>() { ContinueToNextChapter };
            } else {
                mainText.text = endOfStoryText;
            }
            rateStoryBanner.Setup(Config.StoryData.id);
        }

        private void ContinueToNextChapter() {
            IPopupService service = GlobalState.Get<IPopupService>();
            service.Enqueue(new PreStoryPopupConfig() { Story = Config.StoryData, closeActions = new List<System.Action>() { TransitionToHub } });
            Close();
        }

        private void TransitionToHub() {
            GlobalState.Get<ISceneService>().TransitionToScene("Hub");
        }
    }
}
