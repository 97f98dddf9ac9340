/*
 * Schedules local notifications on Android while the app is paused. Initialize maps each
 * notification type to a function that gives its first time, reads the daily window in which
 * notifications may fire, cancels old ones and registers with the notifier; it must run before any
 * pause handling. On pause, configured notifications that pass CanQueue get initial times, are
 * sorted, moved into the window and spaced apart, then sent with increasing IDs stored on the
 * user. After Initialize, each pause, resume or config change first cancels every ID sent since
 * the last clear.
 */
using System;
using UnityCore;
using UnityCore.Event;
using UnityCore.Model;
using UnityCore.Notifier;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using StoryCore.Event;
using StoryCore.State;

using DateTime = UnityCore.Utilities.DateTime;

using System.Collections.Generic;
using System.Linq;

namespace UnityCore.Notifier {

    /// <summary>
    /// <preliminary/>
    /// Controller for queuing <see cref="LocalNotification"/>s.
    /// </summary>
    public class SCLocalNotificationController : LocalNotificationController {

        /// <summary>
        /// Maps each notification type to the function giving its first fire time; built by
        /// Initialize. Types missing from it fire at the current time.
        /// </summary>
        private Dictionary<LocalNotificationType, Func<LocalNotificationData, System.DateTime>> eventMapping;

        public SCLocalNotificationController() {}

        protected override LocalNotifier Notifier {
            get {
                // Created on first use and kept in the inherited field.
                notifier = notifier ?? new LocalAndroidNotifier();
                return notifier;
            }
        }

        public override void Register() {
            // Registers only when not registered yet and the user has notifications turned on.
            if (!Notifier.IsRegistered() && SCUser.Get().notifications.enabled) {
                Notifier.RegisterForNotifications();
            }
        }

        public void Initialize() {
            PairQueueTimeCallbacks();
            GlobalState.Get<IEventService>()
                       .AddEventHandler<GSConfigChangeEvent>(ClearQueue);
            UnityCoreConfig.NotificationsConfig notificationsConfig = UnityCoreConfig.Get().notifications;
            // The window bounds are parsed as TimeSpans, so "09:00" is nine hours; a malformed
            // value throws.
            beginSchedule = TimeSpan.Parse(notificationsConfig.queueStartTime);
            endSchedule = TimeSpan.Parse(notificationsConfig.queueEndTime);
            initialized = true;
            // Cancels notifications sent since the last clear before registering.
            ClearQueue();

            Register();
        }

        protected override void OnApplicationPause(bool pauseStatus) {
            // Do not bother doing any of this if the notifier hasn't initialized, which typically
            // occurs if the user is on an older version of Android pre-Jelly Bean.
            if (!initialized) {
                return;
            }

            SCUser user = SCUser.Get();
            // Runs on both pause and resume, so returning to the app cancels what the pause
            // scheduled, and a repeated pause never stacks duplicates.
            ClearQueue();

            // Only queue notifications if the user has the feature turned on.
            if (user.notifications == null || !user.notifications.enabled || !Notifier.IsRegistered()) {
                return;
            }

            if (pauseStatus) {
                QueueNotifications();
            }
        }

        protected override void ClearQueue() {
            SCUser user = SCUser.Get();
            // The IDs sent since the last clear run from previousID + 1 to currentID. For example,
            // previousID 4 and currentID 7 pass 5 and 7, and previousID then becomes 7.
            int latestNotificationID = user.notifications.currentID;

            Notifier.CancelAllNotifications(user.notifications.previousID + 1, latestNotificationID);
            user.notifications.previousID = latestNotificationID;
        }

        protected override void QueueNotifications() {
            // Each configured key is looked up in Notifications and kept only if CanQueue allows
            // it now.
            IEnumerable<LocalNotificationData> notificationsToQueue = UnityCoreConfig.Get().notifications.localNotifications
                .Select(n => {
                    return Notifications[n];
                }).Where(n => {
                    return CanQueue(n);
                });

            List<NotificationDatePair> queuedNotifications = CreateQueue(notificationsToQueue);

            foreach(NotificationDatePair queuedNotification in queuedNotifications) {
                // Seconds from now, truncated toward zero; a date already past gives zero or a
                // negative delay.
                long delaySeconds = (long) (queuedNotification.date - System.DateTime.Now).TotalSeconds;
                // Incrementing currentID before each send keeps the IDs contiguous for ClearQueue.
                Notifier.SendNotification(++SCUser.Get().notifications.currentID, delaySeconds, queuedNotification.data);
            }
        }

        protected override List<NotificationDatePair> CreateQueue(IEnumerable<LocalNotificationData> toQueue) {
            List<NotificationDatePair> notificationQueue = toQueue.Select(n => new NotificationDatePair() {
                data = n,
                date = GetInitialQueueTime(n)
            }).ToList();

            // Sorted by initial time, so the spacing below compares neighbours in firing order.
            notificationQueue.Sort((NotificationDatePair n1, NotificationDatePair n2) => {
                return n1.date.CompareTo(n2.date);
            });

            notificationQueue = notificationQueue.Select(n => {
                return AdjustToQueueableHours(n);
            }).ToList();

            // Each entry is compared with the already adjusted previous one, so shifts cascade.
            // With 30 minutes, entries at 10:00, 10:10 and 10:20 become 10:00, 10:30 and 11:00.
            int minimumOffset = UnityCoreConfig.Get().notifications.minutesBetweenLocalNotifications;
            for (int i = 1; i < notificationQueue.Count; i++) {
                NotificationDatePair currentPair = notificationQueue[i];
                TimeSpan timeSpan = currentPair.date - notificationQueue[i-1].date;
                if (timeSpan.TotalMinutes < minimumOffset) {
                    currentPair.date = currentPair.date.AddMinutes(minimumOffset - timeSpan.TotalMinutes);
                    // Clamps again in case the shift moved the entry past the window's end.
                    currentPair = AdjustToQueueableHours(currentPair);
                    notificationQueue[i] = currentPair;
                }
            }
            return notificationQueue;
        }

        protected override NotificationDatePair AdjustToQueueableHours(NotificationDatePair pair) {
            TimeSpan currentTimespan = pair.date.TimeOfDay;
            // With a 09:00 to 21:00 window, 07:30 moves to 09:00 the same day, 22:15 moves to
            // 09:00 the next day, and exactly 21:00 stays.
            if (currentTimespan < beginSchedule) {
                // Push notification to the start of the schedule
                pair.date = pair.date.Date + beginSchedule;
            } else if (currentTimespan > endSchedule) {
                // Push notification to the start of the schedule on the next day
                pair.date = pair.date.AddDays(1);
                pair.date = pair.date.Date + beginSchedule;
            }

            return pair;
        }

        protected override System.DateTime GetInitialQueueTime(LocalNotificationData data) {
            System.DateTime queueTime = GetCurrentTime();
            Func<LocalNotificationData, System.DateTime> queueOperation;
            if (eventMapping.TryGetValue(data.type, out queueOperation)) {
                queueTime = queueOperation.Invoke(data);
            }
            return queueTime;
        }

        protected override bool CanQueue(LocalNotificationData data) {
            bool ableToQueue = true;
            SCUser user = SCUser.Get();

            // If the notification data is a refill, check to see if the current tickets are under the softcap.
            if (data.type == LocalNotificationType.Refill) {
                // Refill notifications are queued only when tickets are below the soft cap.
                ableToQueue = user.purchasables.tickets.quantity < user.purchasables.tickets.Softcap;
            }
            // If the notification data was after a period of time since install, check to see if that time has
            // passed or not before allowing the notification into the queue.
            else if (data.type == LocalNotificationType.SinceInstall) {
                long currentUnixTime = DateTime.GetUnixTime();
                // Install time plus the offset plus the time span, in Unix seconds: install
                // 1,000,000, seconds 86400 and time "02:00" give 1,093,600.
                double notificationTime = SCUser.Get().sessions.installDate + data.seconds + TimeSpan.Parse(data.time).TotalSeconds;
                // A target time equal to now still queues.
                ableToQueue = currentUnixTime <= notificationTime;
            }
            return ableToQueue;
        }

        private System.DateTime GetDelayTime(LocalNotificationData data) {
            return GetCurrentTime().AddSeconds(data.seconds);
        }

        private System.DateTime GetNextRegenTime(LocalNotificationData data) {
            // Fires when the next ticket regenerates.
            return GetCurrentTime().AddSeconds(SCUser.Get().purchasables.tickets.secondsUntilNextRegen);
        }

        private System.DateTime GetLocalTime(LocalNotificationData data) {
            System.DateTime queueTime;
            TimeSpan dataTime = TimeSpan.Parse(data.time);
            System.DateTime now = GetCurrentTime();
            // Today at that time if it is still ahead, otherwise tomorrow. At 20:00, "18:00" gives
            // 18:00 tomorrow, and a time equal to now also rolls to tomorrow.
            if (dataTime > now.TimeOfDay) {
                queueTime = now.Date + dataTime;
            }
            else {
                queueTime = now.AddDays(1).Date + dataTime;
            }
            return queueTime;
        }

        // Adds an offset in seconds and a time of day to the current time.
        private System.DateTime GetFutureLocalTime(LocalNotificationData data) {
            // The time is added as a duration, so at 10:00 with seconds 3600 and "02:00" the
            // result is 13:00.
            return GetCurrentTime().AddSeconds(data.seconds) + TimeSpan.Parse(data.time);
        }

        private System.DateTime GetSinceInstalledTime(LocalNotificationData data) {
            System.DateTime queueTime;
            double notificationTime = SCUser.Get().sessions.installDate + data.seconds + TimeSpan.Parse(data.time).TotalSeconds;
            
            // Compute the time of the notification on the device, should be reliable as it is primarily for notification handling.
            if (DateTime.GetUnixTime() < notificationTime) {
                // The Unix seconds are cut to whole seconds, counted from the epoch and converted
                // to device local time.
                queueTime = DateTime.Epoch.AddSeconds((long) notificationTime).ToLocalTime();
            } else {
                // A target already reached, including one equal to now, is set to the current
                // time.
                queueTime = GetCurrentTime();
            }
            return queueTime;
        }

        private System.DateTime GetCurrentTime() {
        return System.DateTime.Now;
        }

        private void PairQueueTimeCallbacks() {
            eventMapping = new Dictionary<LocalNotificationType, Func<LocalNotificationData, System.DateTime>>() {
                { LocalNotificationType.Delay, GetDelayTime },
                { LocalNotificationType.Refill, GetNextRegenTime },
                { LocalNotificationType.LocalTime, GetLocalTime },
                { LocalNotificationType.FutureLocalTime, GetFutureLocalTime },
                { LocalNotificationType.SinceInstall, GetSinceInstalledTime }
            };
        }
    }
}
