/*
 * Reacts to a finished user-state change. While the Hub is active, it re-enters the Hub and, if
 * stateSynced is set, puts a "Data Synced" popup at the front of the queue. In every scene it then
 * clears the flag. The handler is added once global state is ready and removed on destroy.
 */
using UnityCore;
using UnityCore.Model;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Scene;
using UnityCore.State;
using UnityEngine.SceneManagement;

namespace StoryCore.State
{
    public class StateSyncObserver : UnityCore.UnityCoreBehaviour
    {
        void OnDestroy()
        {
            base.OnDestroy();
            UnityCore.GlobalState.Get<IEventService>().RemoveEventHandler<FinishUserStateChangeEvent>(UpdateScene);
        }

        void Start()
        {
            WhenGlobalStateIsReady(() =>
            {
                UnityCore.GlobalState.Get<IEventService>().Persistent.AddEventHandler<FinishUserStateChangeEvent>(UpdateScene);
            });
        }

        void UpdateScene()
        {
            var user = SCUser.Get();

            if (SceneManager.GetActiveScene().name == "Hub")
            {
                UnityCore.GlobalState.Get<ISceneService>().TransitionToScene("Hub");

                if (user.stateSynced)
                {
                    var popups = UnityCore.GlobalState.Get<IPopupService>();
                    var popupConfig = new GenericPopupConfig
                    {
                        title = "Data Synced",
                        mainText = "Your data has been syncronized with other devices."
                    };
                    popups.EnqueueInFront(popupConfig);
                }
            }
            // The flag is cleared outside the Hub as well, so a sync flagged during a story does
            // not show a popup later.
            user.stateSynced = false;
        }
    }
}
