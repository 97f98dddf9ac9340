/*
 * Button that fires its click only after the pointer stays down for requiredSeconds: pointer down
 * starts a coroutine that calls OnPointerClick after the delay, and pointer up, pointer exit or
 * any click resets the hold and stops that coroutine. With requiredSeconds at zero it behaves as
 * an ordinary button.
 */
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityCore.UI
{
    // This is a button that requires that its held for a configurable number
    // of seconds before the given actions are performed.
    public class HeldButton : Button
    {
        [SerializeField] private float requiredSeconds = 0;
        private bool held = false;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (requiredSeconds > 0)
            {
                held = true;
                StartCoroutine(Frame.RunAfterDelay(requiredSeconds, () => {
                    OnPointerClick(eventData);
                }));
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            ResetHold();
        }
        public override void OnPointerClick(PointerEventData eventData)
        {
            // The click Unity raises on release comes after OnPointerUp has cleared held, so with
            // a positive delay only the delayed call gets through.
            if (held || 0 == requiredSeconds)
            {
                base.OnPointerClick(eventData);
            }
            ResetHold();
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            ResetHold();
        }
        private void ResetHold()
        {
            held = false;
            StopAllCoroutines();
        }
    }
}
