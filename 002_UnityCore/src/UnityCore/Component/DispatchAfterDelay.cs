using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Component
{
    public class DispatchAfterDelay : UnityCoreBehaviour
    {
        [SerializeField] private bool dispatchOnStart;
        [SerializeField] private float delay;
        [SerializeField] private UnityEvent events;
        private Coroutine coroutine;

        public void Dispatch()
        {
            // Only one pending dispatch at a time; calls while one is waiting are ignored. The
            // field is cleared when the events fire, so a later call dispatches again.
            if(coroutine == null)
            {
                coroutine = StartCoroutine(Frame.RunAfterDelay(delay, () => { coroutine = null; events.Invoke(); }));
            }
        }

        public void CancelDispatch()
        {
            if(coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// Deactivation stops the coroutine, so the handle goes too and Dispatch works again.
        /// </summary>
        private void OnDisable()
        {
            CancelDispatch();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Stops any pending dispatch when the object is destroyed.
            CancelDispatch();
        }

        private void Start()
        {
            if(dispatchOnStart)
            {
                // The delay starts only once global state is ready, not at Start itself.
                WhenGlobalStateIsReady(Dispatch);
            }
        }
    }
}
