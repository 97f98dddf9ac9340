/*
 * Fires onEnable or onDisable according to a boolean state. ProcessNewStateChange ignores a repeat
 * of the current value, while ProcessStateChange always fires. Subclasses set themselves up in
 * Initialize once GlobalState is ready.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Component
{
    public class ToggleOnStateChange : UnityCoreBehaviour
    {
        [SerializeField] private UnityEvent onEnable;
        [SerializeField] private UnityEvent onDisable;
        /// <summary>
        /// Starts false, so a first call to ProcessNewStateChange(false) fires nothing.
        /// </summary>
        protected bool currentState = false;

        public void ProcessNewStateChange(bool newState)
        {
            if(newState != currentState)
            {
                ProcessStateChange(newState);
            }
        }

        public void ProcessStateChange(bool state)
        {
            currentState = state;

            UnityEvent targetEvent = currentState ? onEnable : onDisable;
            targetEvent.Invoke();
        }

        protected virtual void Initialize()
        {

        }

        protected void Start()
        {
            WhenGlobalStateIsReady(Initialize);
        }
    }
}
