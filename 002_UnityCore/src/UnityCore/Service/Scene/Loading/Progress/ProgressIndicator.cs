/*
 * Abstract component base through which loading progress is reported to indicators.
 */
namespace UnityCore.Service.Scene.Loading.Progress {
public abstract class ProgressIndicator : UnityCoreBehaviour, IProgressIndicator {
    public abstract void UpdateProgress(float progress);
}
}
