/*
 * Scene service that changes scenes by name and raises events when loading starts, when the scene
 * is ready and when loading finishes. It reports progress and tracks the return and previous scene
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityCore.Service.Scene
{
    public interface ISceneService : ISharedService
    {
		event Action OnStartLoading;
        event Action OnSceneReady;
		event Action OnFinishedLoading;

        string ReturnScene { get; set; }

        string PreviousScene { get; }

        float Progress { get; }

        /**
         * reset the scene service to its current scene.
         */
        void Reset();

        void TransitionToScene(string sceneName);

        /// <summary>
        /// The bool overload takes a flag that controls whether the transition starts immediately.
        /// </summary>
        void TransitionToScene(string sceneName, bool startImmediately);

        void AllowTransition();

        /// <summary>
        /// Takes an IEnumerator, the form Unity coroutines take.
        /// </summary>
        void RunAtLoad(IEnumerator coroutine);
    }
}
