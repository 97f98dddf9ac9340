/*
 * Outcome of an asset bundle download: Success is 0 and Fail is 1.
 */
namespace UnityCore.Event
{
    public enum AssetBundleDownloadResult
    {
        Success,
        Fail
    }
}
