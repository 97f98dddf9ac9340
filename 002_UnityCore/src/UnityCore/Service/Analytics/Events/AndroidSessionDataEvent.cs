/*
 * Session data event subclass that is dispatched instead of the base event on Android.
 */
namespace UnityCore.Service.Analytics.Events
{
    public sealed class AndroidSessionDataEvent : SessionDataEvent
    {
        public AndroidSessionDataEvent()
        {
            
        }
    }
}
