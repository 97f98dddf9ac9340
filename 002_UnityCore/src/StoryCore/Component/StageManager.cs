/*
 * Owns the stage scenes of an Ink story and the overlay fades between them. When the story
 * announces it is initialized, the manager binds its Ink external functions. It then builds scene
 * objects from one prefab, starting with "MAIN" and following each scene's SCENES tag, makes MAIN
 * current and announces the transition. Ink script then drives fades, background changes and scene
 * transitions through those functions. A fade blocks scene changes and input until it ends, and
 * only one fade runs at a time.
 */
using gs;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Event;
using StoryCore.Utilities;
using System;
using System.Collections.Generic;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Asset;
using UnityCore.Component;
using UnityCore.Service.Blockade;

namespace StoryCore.Component {
    public abstract class StageManager : UnityCoreBehaviour, IInkbound {

        [SerializeField] protected Image transitionOverlay;
        [SerializeField] private DialogueHandler dialogueHandler;
        [SerializeField] private GameObject scenePrefab;

        protected InkScene currentScene;

        /// <summary>
        /// Scene objects by name; a name listed twice makes Add throw.
        /// </summary>
        private Dictionary<string, InkScene> scenes = new Dictionary<string, InkScene>();

        private bool fading = false;

        public void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) {
            gameEvent.FunctionHandler.RegisterExternalFunctions(this);

            ParseSceneTags("MAIN", gameEvent.Story);
            currentScene = scenes["MAIN"];
            GlobalState.Get<IEventService>().Dispatch(new StageTransitionEvent(currentScene));
        }

        void Start() {
            WhenGlobalStateIsReady(() => {
                GlobalState.Get<IEventService>().AddEventHandler<InkStoryInitializedEvent>(OnInkStoryInitialized);
                // Each dramatic pause is answered with a completion event once its duration has
                // passed.
                GlobalState.Get<IEventService>().AddEventHandler<DramaticPauseEvent>(gameEvent => Frame.AfterDelay(gameEvent.DurationInSeconds, () => GlobalState.Get<IEventService>().Dispatch(new DramaticPauseCompleteEvent())));
            });
        }

        protected void FadeTransitionOverlay(float duration, float targetAlpha, Action callback) {
            // Exception made to the global no loading stages rule here.
            // While loading is blocked, the fade happens instantly.
            if (Blockade.IsBlocked(BlockadeType.Loading)) {
                duration = 0;
            }

            // A request made while a fade runs is dropped, and its callback never runs.
            if (fading) {
                return;
            }

            fading = true;

            Block(BlockadeType.SceneChange | BlockadeType.Input);
            // Scene change and input stay blocked until the fade ends, which is over before the
            // callback runs, so the callback may start the next fade.
            callback = (Action)OnFadeEnd + callback;

            StoryCore.Utilities.Mutate.OverTime(duration, new UnityCore.Utilities.Mutation.LerpColor(transitionOverlay, targetAlpha, callback));
        }

        [InkExternalFunction("FadeIn")]
        protected abstract void StageFadeIn(float duration);
        [InkExternalFunction("FadeOut")]
        protected abstract void StageFadeOut(float duration);

        [InkExternalFunction("ChangeActiveBackground")]
        protected void ChangeActiveBackground(string name) {
            currentScene.ChangeActiveBackground(name);
        }

        [InkExternalFunction("Transition")]
        protected virtual void StageTransition(string sceneName) {
            // Unknown scene names are ignored, and the current scene stays active.
            if (!scenes.ContainsKey(sceneName)) {
                return;
            }

            // The old scene is hidden before the new one is shown, so a transition to the current
            // scene leaves it active and still dispatches the event.
            currentScene.gameObject.SetActive(false);
            currentScene = scenes[sceneName];
            currentScene.gameObject.SetActive(true);
            GlobalState.Get<IEventService>().Dispatch(new StageTransitionEvent(currentScene));
        }

        private void ParseSceneTags(string sceneName, Story story) {
            GameObject newSceneObj = Instantiate(scenePrefab, transform, false);
            newSceneObj.name = sceneName;
            // Only MAIN starts visible; the other scenes wait for a transition.
            newSceneObj.SetActive(sceneName == "MAIN");

            InkScene inkScene = newSceneObj.GetComponent<InkScene>();
            // Initialize fills Data, so it must run before the SCENES lookup below.
            inkScene.Initialize(sceneName, story, dialogueHandler);
            scenes.Add(sceneName, inkScene);

            // Nested scenes are built depth first, each parented to this transform.
            if (inkScene.Data.ContainsKey(InkSceneMetaTagTypes.SCENES)) {
                inkScene.Data[InkSceneMetaTagTypes.SCENES].ForEach(name => {
                    ParseSceneTags(name, story);
                });
            }
        }

        private void OnFadeEnd() {
            // Lifts the same flags that were blocked when the fade began.
            Unblock(BlockadeType.SceneChange | BlockadeType.Input);
            fading = false;
        }
    }
}
