/*
 * Exposes the scene service's AllowTransition as a public component method.
 */
using UnityEngine;

namespace UnityCore.Service.Scene {
public class AsyncSceneTransition : UnityCoreBehaviour {
    public void TriggerSceneTransition() {
        GlobalState.Get<ISceneService>().AllowTransition();
    }
}
}
