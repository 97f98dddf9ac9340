/*
 * Shows the strings one after another in a UI Text, switching every cycleTime seconds and wrapping
 * to the first after the last. Stop and disabling end the coroutine but keep index, so a later
 * Play resumes from the next string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.UI.Text
{
    public class CyclingText : UnityCoreBehaviour
    {
        [SerializeField] private List<string> strings = null;
        [SerializeField] private float cycleTime = 0;
        [SerializeField] private UnityEngine.UI.Text textElement = null;
        [SerializeField] private bool playOnAwake = false;

        private int index = 0;
        private Coroutine activeCoroutine = null;

        public void Play()
        {
            // Calling Play while it is already running keeps the existing coroutine instead of
            // starting a second one.
            activeCoroutine = activeCoroutine ?? StartCoroutine(PlayRoutine());
        }
        public void Stop()
        {
            if (null != activeCoroutine)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
        }

        /// <summary>
        /// Deactivation stops the coroutine, so the handle goes too and Play can start it again.
        /// </summary>
        private void OnDisable()
        {
            Stop();
        }

        private void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
        private IEnumerator PlayRoutine()
        {
            while (true)
            {
                textElement.text = strings[index];
                // Example: with 3 strings the index runs 0, 1, 2, 0.
                index = (index + 1) % strings.Count;
                yield return new WaitForSeconds(cycleTime);
            }
        }
    }
}
