using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Platform = UnityCore.Config.Platform;
using UnityPlatform = UnityEngine.RuntimePlatform;

namespace UnityCore.Config
{
    /// <summary>
    /// Unity version change their platform enumeration through time,
    /// it means that a platform added but has no reference about another platform,
    /// this class solves this problem and provide a simple way to select the platform.
    /// </summary>
    public static class PlatformSelector
    {
        /// <summary>
        /// Only these four runtime platforms are mapped. Any other platform, including the editor
        /// players, makes the lookup in Select throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<UnityPlatform, Platform> platformMap = new Dictionary<UnityPlatform, Platform>()
        {
            { UnityPlatform.Android, Platform.android },
            { UnityPlatform.IPhonePlayer, Platform.ios },
            { UnityPlatform.WindowsPlayer, Platform.desktop },
            { UnityPlatform.WebGLPlayer, Platform.web },
        };

        /// <summary>
        /// Selects the correct PlatformData to be used.
        /// </summary>
        /// <param name="platformDataEntries">All possible platforms to be targeted.</param>
        /// <returns>The specific PlatformData that matches the running platform.</returns>
        public static PlatformData Select(PlatformData[] platformDataEntries)
        {
            UnityPlatform runningPlatform = Application.platform;
            Platform targetPlatform = platformMap[runningPlatform];

            // Single throws if no entry or more than one entry matches, so the array must hold
            // exactly one PlatformData per mapped platform.
            return platformDataEntries
                .Where(platformData => platformData.platform == targetPlatform)
                .Single();
        }
    }
}
