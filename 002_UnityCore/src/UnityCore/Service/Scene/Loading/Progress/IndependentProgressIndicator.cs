/*
 * Progress indicator whose UpdateProgress ignores every reported value.
 */
using UnityEngine;

namespace UnityCore.Service.Scene.Loading.Progress {
public class IndependentProgressIndicator : ProgressIndicator {
    public override void UpdateProgress(float progress) {
    }
}
}
