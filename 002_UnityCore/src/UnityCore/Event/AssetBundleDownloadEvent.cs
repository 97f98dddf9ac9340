/*
 * Carries an AssetBundleDownloadResult, set once through the constructor and read-only from
 * outside.
 */
using UnityEngine;

namespace UnityCore.Event
{
    public class AssetBundleDownloadEvent : IGameEvent
    {
        public AssetBundleDownloadResult Result { get; private set;}

        public AssetBundleDownloadEvent(AssetBundleDownloadResult result)
        {
            Result = result;
        }
    }
}
