/*
 * Horizontal carousel that animates the ScrollRect's normalized position to a single child index
 * after each drag. It moves one step left or right of the last settled index, depending on the
 * final drag delta, or to the nearest child when that delta is zero. While an animation runs,
 * input is blocked through the shared blockade service, and starting a new drag cancels the
 * animation and lifts that block. Subclasses hook OnScrollComplete, which runs once the position
 * and currentIndex are settled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityCore.Service.Blockade;

namespace UnityCore.UI.ScrollRect
{
    /// <summary>
    /// A carousel that auto snaps to its next for when the user is done
    /// scrolling. The user can only navigate to the next/previous item in
    /// the carousel.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
    public class AutoSnapCarousel : UnityCoreBehaviour,
        IBeginDragHandler,
        IEndDragHandler
    {
        [SerializeField]
        private float autoSnapDuration = 0;
        protected UnityEngine.UI.ScrollRect scrollRect;
        /// <summary>
        /// Last index reached by ScrollOverTime; drags step from this index, not from where the
        /// content currently sits.
        /// </summary>
        private int currentIndex = 0;

        public void OnBeginDrag(PointerEventData data)
        {
            StopAllCoroutines();
            Unblock(BlockadeType.Input);
        }

        public void OnEndDrag(PointerEventData data)
        {
            int autoSnapIndex = currentIndex;
            if (data.delta.x > 0)
            {
                // Swipe to the right.
                --autoSnapIndex;
            }
            else if (data.delta.x < 0)
            {
                // Swipe to the left.
                ++autoSnapIndex;
            }
            else
            {
                // Didn't swipe... Just snap to the closest.
                autoSnapIndex = GetClosestIndex();
            }
            // Clamping keeps a step past either end on the end child.
            autoSnapIndex = Mathf.Clamp(
                autoSnapIndex,
                0,
                scrollRect.content.childCount - 1);
            StartCoroutine(ScrollOverTime(autoSnapIndex, autoSnapDuration));
        }

        protected int GetClosestIndex()
        {
            float currentScrollPosition = scrollRect.horizontalNormalizedPosition;
            // Example: at position 0.6 with 5 children, 0.6 * 4 = 2.4 rounds to index 2.
            return Mathf.RoundToInt(currentScrollPosition *
                (scrollRect.content.childCount - 1));
        }

        protected virtual void Start()
        {
            scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
        }

        protected IEnumerator ScrollOverTime(int index, float duration)
        {
            Block(BlockadeType.Input);
            float time = 0;
            float origin = scrollRect.horizontalNormalizedPosition;
            // Example: index 3 of 5 children gives 3 / 4 = 0.75; a single child stays at 0.
            float destination = scrollRect.content.childCount > 1 ? (float)index /
                (scrollRect.content.childCount - 1) : 0f;
            while (time < duration)
            {
                yield return null;
                time += Time.deltaTime;
                scrollRect.horizontalNormalizedPosition =
                    Mathf.Lerp(origin, destination, time / duration);
            }

            // With a zero duration the loop is skipped, so this frame wait and the assignment
            // below still move the content to the destination.
            yield return null;
            scrollRect.horizontalNormalizedPosition = destination;
            currentIndex = index;
            OnScrollComplete();
        }

        protected virtual void OnScrollComplete()
        {
            Unblock(BlockadeType.Input);
        }
    }
}
