/*
 * Each frame, measures the time since the last key or touch and dispatches PlayerIdleEvent(true)
 * on the frame idleTimeout is reached, then PlayerIdleEvent(false) on the next input after that.
 */
using UnityCore.Event;
using UnityCore.Service.Event;
using UnityEngine;

namespace UnityCore.Component
{
    public sealed class IdleDetector : UnityCoreBehaviour
    {
        [SerializeField] private float idleTimeout;

        private float lastActiveTime;

        public void Update()
        {
            bool isPlayerActive = IsPlayerActive();

            float secondsSinceActive = Time.time - lastActiveTime;
            bool isIdle = secondsSinceActive >= idleTimeout;
            // True when the previous frame was already idle. For example, with a timeout of 30 and
            // a delta of 0.5, it is false at 30.0 s, so the event fires, and true at 30.5 s, so it
            // does not.
            bool sentEvent = isIdle && (secondsSinceActive - Time.deltaTime) >= idleTimeout;

            if(isPlayerActive)
            {
                lastActiveTime = Time.time;

                if (isIdle)
                {
                    GlobalState.Get<IEventService>().Dispatch(new PlayerIdleEvent(false));
                }
            }
            else if(isIdle && !sentEvent)
            {
                GlobalState.Get<IEventService>().Dispatch(new PlayerIdleEvent(true));
            }
        }

        private bool IsPlayerActive()
        {
            return Input.anyKey || Input.touchCount > 0;
        }
    }
}
