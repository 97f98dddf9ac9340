/*
 * Integer popup type IDs for the iOS and Android subscription info popups.
 */
namespace VeltaTor.Service.Popup
{
    public static class PopupType
    {
        public const int SUBSCRIPTION_IOS_INFO = 1000;
        public const int SUBSCRIPTION_ANDROID_INFO = 1001;
    }
}
