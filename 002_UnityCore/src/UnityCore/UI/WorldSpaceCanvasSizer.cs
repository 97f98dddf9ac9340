/*
 * At start, resizes this RectTransform's width so a world-space canvas matches the screen's aspect
 * ratio relative to the reference size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.UI
{
    // This is a workaround for https://forum.unity3d.com/threads/ui-canvas-scaling-does-not-scale-world-space.310953/
    public class WorldSpaceCanvasSizer : UnityCoreBehaviour
    {
        [SerializeField] private int referenceWidth = 0;
        [SerializeField] private int referenceHeight = 0;

        protected void Start()
        {
            float initialAspectRatio =
                (float)referenceHeight / (float)referenceWidth;
            float currentAspectRatio =
                (float)Screen.height / (float)Screen.width;
            if (!Mathf.Approximately(initialAspectRatio, currentAspectRatio))
            {
                float aspectToWidthRatio =
                    initialAspectRatio / currentAspectRatio;
                // This works out to referenceHeight * screen width / screen height. For example, a
                // 1920x1080 reference on a 2400x1080 screen gives 0.5625 / 0.45 = 1.25 and a width
                // of 2400.
                float newWidth = referenceWidth * aspectToWidthRatio;
                RectTransform rectTransform = transform as RectTransform;
                rectTransform.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Horizontal,
                    newWidth);
            }
        }
    }
}
