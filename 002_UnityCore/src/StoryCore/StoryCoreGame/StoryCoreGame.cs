/*
 * Boots the game once. The first instance checks the application identifier and creates the global
 * state from the services JSON, config, platform data and environment data. Once that state is
 * ready, it subscribes to server config changes and regenerates tickets. Any later instance
 * destroys its own object.
 */
using gs;
using UnityEngine;
using UnityCore;
using StoryCore.Model;
using StoryCore.State;
using UnityCore.Config;
using System;
using UnityCore.Service;
using UnityCore.Service.Event;
using UnityCore.Service.Scene;
using UnityEngine.SceneManagement;

namespace StoryCore.StoryCoreGame {
    public class StoryCoreGame : UnityCoreBehaviour {

        public const string ENGINE_VERSION = "1.0.0";

        [SerializeField]
        private string bundleName;
        [SerializeField]
        private SCGameConfig config;
        [SerializeField]
        private PlatformData[] platformDataEntries;
        [SerializeField]
        private EnvironmentData environmentData;

        // JSON Source files
        [SerializeField]
        private TextAsset servicesJSON;

        public void Start() {
            if (GlobalState.Instance == null) {

                // This executable should not be running under the wrong identifier. Exit immediately if this is the case.
                if (Application.identifier != bundleName) {
                    Application.Quit();
                }

                PlatformData platformData = PlatformSelector.Select(platformDataEntries);
                GlobalState.Create(servicesJSON.text, config, platformData, environmentData);

                WhenGlobalStateIsReady(() => {
                    GS.Api.OnConfigChange += this.OnConfigChange;
                    GlobalState.Get<ISCUserStateService>().purchasables.tickets.Regen();
                });
            } else {
                Destroy(gameObject);
            }
        }

        public void OnConfigChange(object sender, EventArgs e) {
            // Config changes are applied only while the Hub scene is active, by reloading the
            // config, announcing the change and reloading Hub; in other scenes they are ignored.
            if (SceneManager.GetActiveScene().name == "Hub") {
                GlobalState.Get<IConfigService>().UpdateConfig();
                GlobalState.Get<IEventService>().Dispatch(new UnityCore.Event.GSConfigChangeEvent());
                GlobalState.Get<ISceneService>().TransitionToScene("Hub");
            }
        }
    }
}
