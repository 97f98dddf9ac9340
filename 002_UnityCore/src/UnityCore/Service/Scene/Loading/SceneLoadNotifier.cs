/*
 * Relays scene service loading events to UnityEvents assigned in the inspector. Once global state
 * is ready, it subscribes to the start, ready and finish notifications. Each handler unsubscribes
 * itself before invoking, so each UnityEvent fires at most once per subscription.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityCore.Service.Scene.Loading {
public class SceneLoadNotifier : UnityCoreBehaviour {
    [SerializeField]
    protected bool startImmediately;

    [SerializeField]
    private UnityEvent onStartLoading;
    [SerializeField]
    private UnityEvent onReady;
    [SerializeField]
    private UnityEvent onComplete;

    protected UnityEvent OnReady => onReady;

    protected virtual void Start() {
        WhenGlobalStateIsReady(Initialize);
    }

    protected virtual void Initialize() {
        var sceneService = GlobalState.Get<ISceneService>();

        sceneService.OnStartLoading += OnStartLoadingScene;

        // With startImmediately set, onReady is never subscribed and so this class never invokes
        // it.
        if(!startImmediately) {
            sceneService.OnSceneReady += OnSceneReady;
        }

        sceneService.OnFinishedLoading += OnFinishLoadingScene;
    }

    private void OnStartLoadingScene() {
        GlobalState.Get<ISceneService>().OnStartLoading -= OnStartLoadingScene;
        onStartLoading.Invoke();
    }

    private void OnFinishLoadingScene() {
        GlobalState.Get<ISceneService>().OnFinishedLoading -= OnFinishLoadingScene;
        onComplete.Invoke();
    }

    private void OnSceneReady() {
        GlobalState.Get<ISceneService>().OnSceneReady -= OnSceneReady;
        onReady.Invoke();
    }
}
}
