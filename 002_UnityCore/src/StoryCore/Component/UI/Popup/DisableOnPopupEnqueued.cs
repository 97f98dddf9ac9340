/*
 * Turns a button's interactable flag off while matching popups are queued. With a single type, a
 * close or skip of that type turns it back on. In onAll mode any enqueued popup turns it off, and
 * only a cleared queue turns it back on. Handlers are added in Start once global state is ready
 * and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Service.Popup.Events;

namespace StoryCore.Component.UI.Popup {

    /// <summary>
    /// Tracks Popup events to disable a button while a popup is enqueued.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class DisableOnPopupEnqueued : UnityCoreBehaviour {

        /// <summary>
        /// The type of popup to track.
        /// </summary>
        [SerializeField]
        private int popupType;
        /// <summary>
        /// Disable this object no matter what popup is enqueued.
        /// </summary>
        [SerializeField]
        private bool onAll;

        /// <summary>
        /// Fetched in Start before any handler is registered, so every handler can use it.
        /// </summary>
        private Button button;

        private void Start() {
            button = GetComponent<Button>();
            WhenGlobalStateIsReady(() => {
                IEventService eventService = GlobalState.Get<IEventService>();
                eventService.AddEventHandler<PopupEnqueuedEvent>(OnPopupEnqueued);
                eventService.AddEventHandler<PopupClosedEvent>(OnPopupClosedOrSkipped);
                eventService.AddEventHandler<PopupSkippedEvent>(OnPopupClosedOrSkipped);
                eventService.AddEventHandler<PopupQueueClearedEvent>(OnPopupQueueCleared);
            });
        }

        private void OnPopupEnqueued(PopupEnqueuedEvent gameEvent) {
            // Only enqueue events are seen, so a popup already queued before the handlers were
            // added does not disable the button.
            if (onAll || gameEvent.PopupConfig.Type == popupType) {
                button.interactable = false;
            }
        }

        /// <summary>
        /// Does nothing in onAll mode; there the button stays off until the queue is cleared.
        /// </summary>
        private void OnPopupClosedOrSkipped(IPopupConfigEvent gameEvent) {
            if (!onAll && gameEvent.PopupConfig.Type == popupType) {
                button.interactable = true;
            }
        }

        private void OnPopupQueueCleared() {
            if (onAll) {
                button.interactable = true;
            }
        }

        /// <summary>
        /// The same handler references registered in Start are removed, so the service stops
        /// calling into this destroyed object.
        /// </summary>
        protected override void OnDestroy() {
            IEventService eventService = GlobalState.Get<IEventService>();
            eventService.RemoveEventHandler<PopupEnqueuedEvent>(OnPopupEnqueued);
            eventService.RemoveEventHandler<PopupClosedEvent>(OnPopupClosedOrSkipped);
            eventService.RemoveEventHandler<PopupSkippedEvent>(OnPopupClosedOrSkipped);
            eventService.RemoveEventHandler<PopupQueueClearedEvent>(OnPopupQueueCleared);
            base.OnDestroy();
        }
    }

}
