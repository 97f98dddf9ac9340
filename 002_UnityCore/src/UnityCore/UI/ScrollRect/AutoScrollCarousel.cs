/*
 * Adds a loop to the snapping carousel: after start and after each finished scroll it waits
 * autoScrollInterval seconds, then scrolls to the next child over autoScrollDuration, wrapping
 * from the last child back to the first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.UI.ScrollRect
{
    /// <summary>
    /// A carousel that auto scrolls through its items.
    /// </summary>
    public class AutoScrollCarousel : AutoSnapCarousel
    {
        [SerializeField] private float autoScrollDuration = 0;
        [SerializeField] private float autoScrollInterval = 0;

        protected override void Start()
        {
            base.Start();
            StartCoroutine(WaitForAutoScroll());
        }

        protected override void OnScrollComplete()
        {
            base.OnScrollComplete();
            StartCoroutine(WaitForAutoScroll());
        }

        private IEnumerator WaitForAutoScroll()
        {
            yield return new WaitForSeconds(autoScrollInterval);
            int currentIndex = GetClosestIndex();
            // Example: with 4 children, index 3 goes back to 0, while index 1 goes on to 2.
            bool restartCarousel =
                currentIndex == scrollRect.content.childCount - 1;
            int destinationIndex = !restartCarousel ? currentIndex + 1 : 0;
            StartCoroutine(ScrollOverTime(
                destinationIndex,
                autoScrollDuration));
        }
    }
}
