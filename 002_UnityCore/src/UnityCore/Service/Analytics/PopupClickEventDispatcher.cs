/*
 * Component that sends a PopupClickEvent for the IPopup on the same GameObject. A click is named
 * either by the clicked Selectable's GameObject name or by a plain identifier. Subclasses change
 * the event type by overriding DispatchEvent.
 */
namespace UnityCore.Service.Analytics
{
    using Event;
    using Popup.Events;
    using UnityCore.Service.Popup.Popups;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(IPopup))]
    public class PopupClickEventDispatcher : UnityCoreBehaviour
    {
        protected IPopup popup;

        public void Dispatch(Selectable selectable)
        {
            this.Dispatch(selectable.gameObject.name);
        }

        public void Dispatch(string identifier)
        {
            // The popup is set only in Start, so a call made before Start sends nothing.
            if(this.popup != null)
            {
                this.DispatchEvent(identifier);
            }
        }

        protected virtual void DispatchEvent(string identifier)
        {
            GlobalState.Get<IEventService>().Dispatch(new PopupClickEvent(this.popup, identifier));
        }

        private void Start()
        {
            this.popup = this.GetComponent<IPopup>();
        }
    }
}
