/*
 * Asset type, created from the GS/EnvironmentData menu, that stores environment settings:
 * identifiers, flags, server and URL entries, and a list pairing interface names with class names.
 * The nested wrapper classes each hold a single string or a pair of strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Config
{
    [CreateAssetMenu(menuName = "GS/EnvironmentData")]
    [System.Serializable]
    public class EnvironmentData : ScriptableObject
    {
        [System.Serializable]
        public class UrlObject
        {
            public string url;
        }

        [System.Serializable]
        public class ServerObject
        {
            public string server;
        }

        [System.Serializable]
        public class DependencyObject
        {
            public string gsInterface;
            public string gsClass;
        }

        public int version;
        public string gameId;
        public string package;
        public bool reset;

        public ServerObject analytics;
        public UrlObject crm;
        public UrlObject http;
        public List<DependencyObject> di;
    }
}
