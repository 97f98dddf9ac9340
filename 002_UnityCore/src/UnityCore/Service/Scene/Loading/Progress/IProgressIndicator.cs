/*
 * Receives loading progress as a float.
 */
namespace UnityCore.Service.Scene.Loading.Progress
{
    public interface IProgressIndicator
    {
        void UpdateProgress(float progress);
    }
}
