/*
 * Android notifier that forwards scheduling and cancelling to a Java plugin class through a static
 * AndroidJavaClass, created on first use and shared by all instances. Notifications use the
 * Android title and message with fixed options, and registration is a no-op that always reports
 * true.
 */
using UnityEngine;
namespace UnityCore.Notifier
{
    public class LocalAndroidNotifier : LocalNotifier
    {
        const string SMALL_ICON_NAME = "notification_small_icon";
        static AndroidJavaClass pluginClass;
        static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
        static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        private enum NotificationExecuteMode
        {
            Inexact = 0,
            Exact = 1,
            ExactAndAllowWhileIdle = 2
        }

        private static AndroidJavaClass PluginClass
        {
            get
            {
                pluginClass = pluginClass ?? new AndroidJavaClass(fullClassName);
                return pluginClass;
            }
        }
        public override void SendNotification(int id, long delay, LocalNotificationData data)
        {
            Color32 bgColor = new Color32(158, 158, 158, 255);
            // Every notification gets sound and lights on and vibration off.
            SendNotification(id, delay, data.android.title, data.android.message, bgColor, true, false, true);
        }

        public override void CancelAllNotifications(int minID, int maxID)
        {
            // Cancels each id in the inclusive range with one plugin call per id, so 5..7 cancels
            // 5, 6 and 7; nothing happens when minID is greater than maxID.
            for (; minID <= maxID; minID++)
            {
                CancelNotification(minID);
            }
        }

        public override void RegisterForNotifications()
        {
            //has no purpose on android
        }

        public override bool IsRegistered()
        {
            return true;
        }

        /// <summary>
        /// Delay is multiplied by 1000, and the colour is packed as r*65536 + g*256 + b with alpha
        /// dropped, so (158,158,158) becomes 10395294. The message is passed twice, and the flags
        /// become 1 or 0.
        /// </summary>
        private void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = false, bool lights = true)
        {
            //two notifications with the same id will cancel eachother. 
            if (PluginClass != null)
                PluginClass.CallStatic("SetNotification", id, delay * 1000, title, message, message, (sound) ? 1 : 0, (vibrate) ? 1 : 0, (lights) ? 1 : 0, string.Empty, SMALL_ICON_NAME, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, (int)NotificationExecuteMode.Inexact, mainActivityClassName);
        }

        private void CancelNotification(int id)
        {
            if (PluginClass != null)
                PluginClass.CallStatic("CancelNotification", id);
        }
    }
}
