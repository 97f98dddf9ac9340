/*
 * Popup click dispatcher for store popups that sends a StoreClickEvent instead of a
 * PopupClickEvent, with the same popup and identifier.
 */
namespace UnityCore.Service.Analytics
{
    using Event;
    using Popup.Events;
    using UnityCore.Service.Popup.Popups;
    using UnityEngine;

    [RequireComponent(typeof(StorePopup))]
    public class StoreClickEventDispatcher : PopupClickEventDispatcher
    {
        protected override void DispatchEvent(string identifier)
        {
            GlobalState.Get<IEventService>().Dispatch(new StoreClickEvent(this.popup, identifier));
        }
    }
}
