/*
 * Session data event whose bundle ID is read from Application.identifier each time it is asked
 * for.
 */
using UnityEngine;

namespace UnityCore.Service.Analytics.Events
{
    public class SessionDataEvent : UnityCore.Event.IGameEvent, IBundleIDEvent
    {
        public string BundleID
        {
            get { return Application.identifier; }
        }
    }
}
