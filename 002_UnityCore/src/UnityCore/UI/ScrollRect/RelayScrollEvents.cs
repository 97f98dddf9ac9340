using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityCore.UI.ScrollRect
{
    /// <summary>
    /// This allows us to relay drag events to nested scroll rects.
    /// This is really useful when we have a scroll rect with both horizontal and vertical scrolling, and
    /// a child scroll rect with similar behavior. We can fix this by setting one of the axis to false, but we
    /// do not control which axis is set to false as we use the drag direction to determine this.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
    public class RelayScrollEvents : MonoBehaviour,
        IInitializePotentialDragHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
    {
        [SerializeField] bool relayWhileScrolling;
        /// <summary>
        /// All targets receive the same PointerEventData instance, in list order.
        /// </summary>
        [SerializeField] List<UnityEngine.UI.ScrollRect> relayTargets;

        private UnityEngine.UI.ScrollRect scrollRect;
        private bool relaying;
        private bool originalHorizontal;
        private bool originalVertical;

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            relayTargets.ForEach(target => target.OnInitializePotentialDrag(eventData));
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Relays when relayWhileScrolling is set, or when the first drag delta does not mainly
            // run along an axis this rect allows. Equal x and y deltas count as neither, so a
            // diagonal start is relayed.
            relaying = relayWhileScrolling || !ShouldScroll(eventData);
            if (relaying)
            {
                if (!relayWhileScrolling)
                {
                    // Freezes this rect for the rest of the gesture so only the targets move.
                    scrollRect.horizontal = false;
                    scrollRect.vertical = false;
                }
                relayTargets.ForEach(target => target.OnBeginDrag(eventData));
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (relaying)
            {
                relayTargets.ForEach(target => target.OnDrag(eventData));
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (relaying)
            {
                relayTargets.ForEach(target => target.OnEndDrag(eventData));
            }
            // Restores the axes captured in Start every time, so axis changes made to this
            // ScrollRect after Start are undone at each drag end.
            scrollRect.horizontal = originalHorizontal;
            scrollRect.vertical = originalVertical;
            relaying = false;
        }

        public void AddRelayTarget(UnityEngine.UI.ScrollRect target)
        {
            relayTargets.Add(target);
        }

        private void Start()
        {
            scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
            originalHorizontal = scrollRect.horizontal;
            originalVertical = scrollRect.vertical;
        }

        private bool ShouldScroll(PointerEventData eventData)
        {
            return (scrollRect.horizontal &&
                    Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y)) ||
                (scrollRect.vertical &&
                    Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x));
        }
    }
}
