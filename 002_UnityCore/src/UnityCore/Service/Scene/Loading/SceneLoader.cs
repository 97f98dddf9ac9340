/*
 * Notifier that also requests the transition to sceneName, on Start if loadOnAwake is set or when
 * Load is called.
 */
using UnityEngine;

namespace UnityCore.Service.Scene.Loading {
public class SceneLoader : SceneLoadNotifier {
    [SerializeField]
    protected string sceneName;

    [SerializeField]
    private bool loadOnAwake;

    public void Load() {
        Initialize();
    }

    protected override void Start() {
        if(loadOnAwake) {
            base.Start();
        }
    }

    protected override void Initialize() {
        // Subscribing first lets the handlers catch events raised by the transition.
        base.Initialize();

        GlobalState.Get<ISceneService>().TransitionToScene(sceneName, startImmediately);
    }
}
}
