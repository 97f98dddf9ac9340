/*
 * Serializable entry holding timing fields, a type and per-platform text, where iOS carries only a
 * message and Android a title and a message; LocalAndroidNotifier reads the Android part.
 */
using System;

namespace UnityCore.Notifier
{
    [Serializable]
    public class LocalNotificationData
    {
        public int seconds; //for ios
        public string time; //For android
        public LocalNotificationType type;
        public IOSNotificationMessage ios;
        public AndroidNotificationMessage android;

        [Serializable]
        public class IOSNotificationMessage
        {
            public string message;
        }

        [Serializable]
        public class AndroidNotificationMessage
        {
            public string title;
            public string message;
        }
    }

}
