/*
 * Default notifier whose methods all do nothing and whose IsRegistered returns true; platform
 * notifiers such as LocalAndroidNotifier override them.
 */
namespace UnityCore.Notifier
{
    public class LocalNotifier
    {
        public virtual void SendNotification(int id, long delay, LocalNotificationData data)
        {
        }

        public virtual void CancelAllNotifications(int minID, int maxID)
        {
        }

        public virtual void RegisterForNotifications()
        {
        }

        public virtual bool IsRegistered()
        {
            return true;
        }
    }
}
