/*
 * Decides when to ask the player for an app rating and how. A prompt is allowed only after a
 * chapter has ended and before the next one starts. Enough soft currency must be spent, enough
 * hard currency must be spent or the user must be subscribed, and the base class must also allow
 * it. Android shows a rating popup placed at the front of the popup queue, and Apple uses the
 * native review request.
 */
using UnityCore;
using UnityCore.Component;
using UnityCore.Model;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Event;
using StoryCore.Event;
using StoryCore.State;

namespace StoryCore.Component {
    /// <summary>
    /// <preliminary/>
    /// Handles prompting user for app ratings
    /// </summary>
    public class RequestRating : UnityCore.Component.RequestRating {
        /// <summary>
        /// Set when a chapter ends and cleared when one starts, through persistent handlers.
        /// </summary>
        private bool chapterCompleted = false;

        public override bool IsAvailable(int id) {
            SCUser user = SCUser.Get();
            Statistics statistics = user.statistics;
            UnityCoreConfig.AppRatingConfig ratingConfig = UnityCoreConfig.Get().appRating;

            return chapterCompleted
                   && statistics.gemsSpent >= ratingConfig.minimumSoftCurrencySpent
                   && (statistics.ticketsSpent >= ratingConfig.minimumHardCurrencySpent || user.subscribed)
                   && base.IsAvailable(id);
        }

        protected override void Initialize() {
            base.Initialize();

            EventRegistry persistentEvents = GlobalState.Get<IEventService>().Persistent;
            persistentEvents.AddEventHandler<ChapterStartEvent>(() => chapterCompleted = false);
            persistentEvents.AddEventHandler<ChapterEndEvent>(() => chapterCompleted = true);
        }

        protected override void RateAndroid() {
            IPopupService popupService = GlobalState.Get<IPopupService>();
            PopupConfig popup = new PopupConfig() { Type = StoryCore.Service.Popup.PopupType.RATING_PROMPT };
            popupService.EnqueueInFront(popup);
        }

        protected override void RateApple() {
            NativeReviewRequest.RequestReview();
        }
    }
}
