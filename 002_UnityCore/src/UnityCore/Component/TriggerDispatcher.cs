/*
 * Runs UnityEvents set in the inspector when a 2D trigger collider is entered, left or stayed in.
 * Start groups the triggers by type into an array indexed by the enum value. Each physics callback
 * then invokes its group's events in inspector order and ignores which collider caused it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Component
{
    public class TriggerDispatcher : UnityCoreBehaviour
    {
        public enum TriggerType
        {
            Enter,
            Exit,
            Stay
        }

        [System.Serializable]
        public class Trigger
        {
            [SerializeField] public TriggerType type;
            [SerializeField] public UnityEvent events;
        }

        [SerializeField] private Trigger[] triggers;

        /// <summary>
        /// Size 3 matches the three TriggerType values, whose implicit values 0, 1 and 2 serve as
        /// the indexes.
        /// </summary>
        private readonly List<UnityEvent>[] triggersByType = new List<UnityEvent>[3];

        private void Start()
        {
            foreach (TriggerType triggerType in System.Enum.GetValues(typeof(TriggerType)))
            {
                // A type with no configured triggers gets an empty list, so its callback does
                // nothing.
                triggersByType[(int)triggerType] = triggers
                    .Where((trigger) => trigger.type == triggerType)
                    .Select((trigger) => trigger.events)
                    .ToList();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            InvokeTriggers(TriggerType.Enter);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            InvokeTriggers(TriggerType.Exit);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            InvokeTriggers(TriggerType.Stay);
        }

        private void InvokeTriggers(TriggerType triggerType)
        {
            triggersByType[(int)triggerType].ForEach((triggerEvents) =>
            {
                triggerEvents.Invoke();
            });
        }
    }
}
