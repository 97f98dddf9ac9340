/*
 * Serializable settings for one app store: an ID, a key and a test-mode flag, which default to
 * empty or false.
 */
using System;
using UnityEngine;

namespace AppStoresSupport
{
    [Serializable]
    public class AppStoreSetting
    {
        public string AppID = string.Empty;
        public string AppKey = string.Empty;
        public bool IsTestMode = false;
    }
}
