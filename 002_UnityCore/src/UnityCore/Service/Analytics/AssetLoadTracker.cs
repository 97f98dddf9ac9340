/*
 * Base behaviour that reports asset loading to the event service. Once a subclass calls
 * StartTrackingAssetLoads, each load start and end from the asset service is re-dispatched as an
 * item load event stamped with Time.time, and OnDestroy unsubscribes both handlers.
 */
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.Service.Asset;

namespace UnityCore.Service.Analytics
{
    public abstract class AssetLoadTracker : UnityCoreBehaviour
    {
        public void AssetLoadStarted(string asset)
        {
            var eventService = GlobalState.Get<IEventService>();
            // Time.time counts seconds since the game started, so the end event's time minus the
            // start event's time is the load duration.
            eventService.Dispatch(new ItemLoadStartEvent(asset, UnityEngine.Time.time));
        }

        public void AssetLoadFinished(string asset)
        {
            var eventService = GlobalState.Get<IEventService>();
            eventService.Dispatch(new ItemLoadEndEvent(asset, UnityEngine.Time.time));
        }

        /// <summary>
        /// Calling this twice subscribes twice, and each load is then reported twice.
        /// </summary>
        protected void StartTrackingAssetLoads()
        {
            var assetService = GlobalState.Get<IAssetService>();
            assetService.OnLoadStart += this.AssetLoadStarted;
            assetService.OnLoadEnd += this.AssetLoadFinished;
        }

        protected void StopTrackingAssetLoads()
        {
            var assetService = GlobalState.Get<IAssetService>();
            assetService.OnLoadStart -= this.AssetLoadStarted;
            assetService.OnLoadEnd -= this.AssetLoadFinished;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.StopTrackingAssetLoads();
        }
    }
}
