/*
 * Tracks asset loading from app start until the Hub is reached. It starts tracking at init and
 * re-arms on each later load until a finished load lands in the Hub, then destroys itself.
 */
using UnityCore.Service.Analytics.Events;

namespace StoryCore.Service.Analytics
{
    public class InitializationTracker : UnityCore.Service.Analytics.AssetLoadTracker
    {
        void Start()
        {
            WhenGlobalStateIsReady(() =>
            {
                var events = UnityCore.GlobalState.Get<UnityCore.Service.Event.IEventService>();
                events.Persistent.AddEventHandler<AppInitEndEvent>(OnTransitionComplete);
                events.Dispatch(new AppInitStartEvent());

                TrackTransition();
            });
        }

        void OnTransitionComplete()
        {
            SCSceneHandler handler = SCSceneHandler.Get();
            // Handlers are removed from both sources first, since either one may have triggered
            // this call, so neither fires it again.
            handler.OnFinishedLoading -= OnTransitionComplete;
            UnityCore.GlobalState.Get<UnityCore.Service.Event.IEventService>().RemoveEventHandler<AppInitEndEvent>(OnTransitionComplete);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hub")
            {
                Destroy(gameObject);
            }
            else
            {
                StopTrackingAssetLoads();
                handler.OnStartLoading += TrackTransition;
                handler.OnFinishedLoading += OnTransitionComplete;
            }
        }

        void TrackTransition()
        {
            SCSceneHandler.Get().OnStartLoading -= TrackTransition;
            StartTrackingAssetLoads();
        }
    }
}
