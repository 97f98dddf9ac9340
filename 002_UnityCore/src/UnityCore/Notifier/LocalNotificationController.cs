/*
 * Abstract base for components that schedule local notifications from a JSON TextAsset.
 * Notifications parses the asset into a string-keyed dictionary on first access and caches it. The
 * other members are overridable hooks whose defaults do nothing or return the current time, true,
 * null or the pair unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Notifier
{
    public abstract class LocalNotificationController : UnityCoreBehaviour
    {
        [SerializeField] protected TextAsset notificationJson;
        protected bool initialized = false;
        protected LocalNotifier notifier;
        protected TimeSpan beginSchedule;
        protected TimeSpan endSchedule;
        protected Dictionary<string, LocalNotificationData> notifications;
        protected Dictionary<string, LocalNotificationData> Notifications
        {
            get
            {
                if (notifications == null)
                {
                    // Parsed only once, so notificationJson must be assigned before the first
                    // access, and later changes to it are not picked up.
                    notifications = JsonConvert.DeserializeObject<Dictionary<string, LocalNotificationData>>(notificationJson.text);
                }
                return notifications;
            }
        }
        /// <summary>
        /// Has no setter, so the base returns null unless a subclass overrides it; it is separate
        /// from the notifier field.
        /// </summary>
        protected virtual LocalNotifier Notifier { get; }

        /// <summary>
        /// Pairs a scheduled time with its notification data for CreateQueue and
        /// AdjustToQueueableHours.
        /// </summary>
        protected struct NotificationDatePair
        {
            public DateTime date;
            public LocalNotificationData data;
        }

        protected virtual DateTime GetInitialQueueTime(LocalNotificationData data)
        {
            return DateTime.Now;
        }

        protected virtual bool CanQueue(LocalNotificationData data)
        {
            return true;
        }

        public virtual void Register()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnApplicationPause(bool pauseStatus)
        {
        }

        protected virtual void ClearQueue()
        {
        }

        protected virtual void QueueNotifications()
        {
        }

        protected virtual List<NotificationDatePair> CreateQueue(IEnumerable<LocalNotificationData> toQueue)
        {
            return null;
        }

        protected virtual NotificationDatePair AdjustToQueueableHours(NotificationDatePair pair)
        {
            return pair;
        }
    }
}
