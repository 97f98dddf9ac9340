/*
 * Drives a like banner for one story. Setup records the story id and hides rateBanner when the
 * user's saved state already marks the story liked. Like dispatches a rating event and a vote
 * event, then hides the button, shows the thank-you text and marks the story liked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Event;
using StoryCore.Service.Analytics.Events;
using StoryCore.State;
using StoryCore.Event;
using StoryCore.Utilities;

namespace StoryCore.Component.UI.Popup {
    /// <summary>
    /// A like banner that displays a thank-you message
    /// when pressed.
    /// </summary>
    public class LikeStory : UnityCoreBehaviour {

        private const string RATING_TYPE = "like";
        private const string LIKE_SUFFIX = "_LIKE_COUNT";

        [SerializeField]
        private LikeStory rateBanner;
        [SerializeField]
        private Text bannerText;
        [SerializeField]
        private string NOT_YET_LIKED = "Enjoying the story?";
        [SerializeField]
        private Button likeButton;
        [SerializeField]
        private string JUST_LIKED = "Thanks for liking!";

        private long storyId;

        public void Setup(long storyId) {
            this.storyId = storyId;
            var liked = SCUser.Get().stories[storyId].liked;
            if (liked) {
                rateBanner.gameObject.SetActive(false);
            } else {
                bannerText.text = NOT_YET_LIKED;
            }
        }

        public void Like() {
            var eventService = GlobalState.Get<IEventService>();
            eventService.Dispatch(new GameRateEvent(RATING_TYPE, 1));
            // The long id is concatenated with the suffix, so story 42 becomes "42_LIKE_COUNT".
            eventService.Dispatch(new EnqueueVoteEvent(storyId + LIKE_SUFFIX));
            AcknowledgeVote();
        }

        private void AcknowledgeVote() {
            likeButton.gameObject.SetActive(false);
			bannerText.text = JUST_LIKED;
			// Setting liked here makes the next Setup for this story hide the banner.
			SCUser.Get().stories[storyId].liked = true;
        }
    }
}
