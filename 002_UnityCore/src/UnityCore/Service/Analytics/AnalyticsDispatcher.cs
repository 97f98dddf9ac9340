/*
 * Turns game events into analytics calls. Each AnalyticsEvent definition, loaded from a JSON text
 * asset, names a list of data keys. When a matching game event arrives, HandleEvent asks the data
 * source that provides each key for its value and passes the resulting dictionary to the gs
 * analytics API. Events that arrive before GS.Api exists are queued with their values already
 * captured, and they are sent in order ahead of the next event once it does exist. Value
 * dictionaries come from a pool and go back to it only after a Flush coroutine has called the
 * API's Flush.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using gs;
using gs.analytics;
using UnityEngine;
using UnityCore.Event;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Event.Dynamic;
using UnityCore.Service.Asset;
using UnityCore.Utilities.Pool;
using UnityCore.Utilities;
using Newtonsoft.Json;

namespace UnityCore.Service.Analytics
{
    public sealed class AnalyticsDispatcher : DynamicEventListener<AnalyticsEvent>, IAnalyticsService, ISharedService
    {
        /// <summary>
        /// Name of the text asset that Initialize loads through IAssetService and passes to
        /// InitializeFromJSON.
        /// </summary>
        [JsonProperty("definitions_asset")]
        private string eventDefinitions;

        /// <summary>
        /// Maps a data key to the first source that provides it, or to null when none does;
        /// GetDataSource fills it lazily and it is never cleared.
        /// </summary>
        private readonly Dictionary<string, IAnalyticsDataSource> dataSourceCache = new Dictionary<string, IAnalyticsDataSource>();
        private readonly ObjectPool<Dictionary<string, object>> eventValuePool = new ObjectPool<Dictionary<string, object>>();
        /// <summary>
        /// Every dictionary handed out since the last flush, including those still waiting in
        /// eventBuffer; Flush returns them all to the pool.
        /// </summary>
        private readonly List<Dictionary<string, object>> liveEventValues = new List<Dictionary<string, object>>();
        private readonly Queue<BufferedEvent> eventBuffer = new Queue<BufferedEvent>();
        private IAnalyticsDataSource[] dataSources;
        /// <summary>
        /// True while a Flush coroutine is running, so a second flush-flagged event does not start
        /// another one.
        /// </summary>
        private bool flushing = false;
        private struct BufferedEvent
        {
            public string ID;
            public Dictionary<string, object> values;
        }
        private gs.analytics.Analytics analytics;

        #region Service Methods

        public void Initialize ()
        {
            // Sources are built before the definitions load, and each source's constructor runs
            // here, so SessionDataSource subscribes to GS initialization at this point.
            this.dataSources = this.CreateDataSources();
            this.InitializeFromJSON(GlobalState.Get<IAssetService>().LoadAsset<TextAsset>(this.eventDefinitions).text);
        }

        #endregion


        #region Event Handling

        protected override void HandleEvent (AnalyticsEvent analyticsEvent, IGameEvent gameEvent)
        {
            // Values are read now, at event time, even when the event has to be buffered, so a
            // buffered event reports state from when it happened.
            var values = this.GetEventValues(analyticsEvent, gameEvent);

            if (this.analytics == null && GS.Api != null)
            {
                this.analytics = GS.Api.Analytics;
            }

            if (this.analytics != null)
            {
                // Draining the buffer before tracking the current event keeps the events in the
                // order they arrived.
                while (this.eventBuffer.Count > 0)
                {
                    var ev = this.eventBuffer.Dequeue();
                    this.analytics.TrackEvent(ev.ID, ev.values);
                }

                this.analytics.TrackEvent(analyticsEvent.ID, values);

                // If no event ever has Flush set, dictionaries stay in liveEventValues and none of
                // them return to the pool.
                if (!this.flushing && analyticsEvent.Flush)
                {
                    GlobalState.RunCoroutine(this.Flush());
                }
            }
            else
            {
                var ev = new BufferedEvent();
                ev.ID = analyticsEvent.ID;
                ev.values = values;
                this.eventBuffer.Enqueue(ev);
            }
        }

        #endregion


        #region Analytics dispatching

        private IAnalyticsDataSource[] CreateDataSources ()
        {
            return Reflection.GetConcreteTypes<IAnalyticsDataSource>().Select(t =>
            {
                // Each concrete IAnalyticsDataSource type needs a public parameterless constructor
                // for Activator.CreateInstance to build it.
                return Activator.CreateInstance(t) as IAnalyticsDataSource;
            }).ToArray();
        }

        private Dictionary<string, object> GetEventValues (AnalyticsEvent analyticsEvent, IGameEvent gameEvent)
        {
            var values = this.eventValuePool.Get();
            // A pooled dictionary may still hold keys from an earlier event, hence the Clear.
            values.Clear();

            foreach (var dataField in analyticsEvent.Data)
            {
                var dataSource = this.GetDataSource(dataField);
                if (dataSource != null)
                {
                    // A key listed twice in Data makes Add throw ArgumentException.
                    values.Add(dataField, dataSource.GetValue(dataField, gameEvent));
                }
                else
                {
                    // A key that no source provides is left out of the dictionary rather than sent
                    // with a null value.
                    Debug.LogWarningFormat("Missing data key {0} in analytics event {1}.", dataField, analyticsEvent.ID);
                }
            }

            this.liveEventValues.Add(values);
            return values;
        }

        private IAnalyticsDataSource GetDataSource (string key)
        {
            // A key with no provider is cached as null too, so the sources are searched once per
            // key, but the warning in GetEventValues repeats on every event.
            if (!this.dataSourceCache.ContainsKey(key))
            {
                IAnalyticsDataSource bestSource = null;

                foreach (var source in this.dataSources)
                {
                    // The first match in dataSources order wins, so when two sources provide the
                    // same key only one of them is ever used.
                    if (source.Provides(key))
                    {
                        bestSource = source;
                        break;
                    }
                }
                this.dataSourceCache.Add(key, bestSource);
            }
            return this.dataSourceCache[key];
        }

        private IEnumerator Flush ()
        {
            this.flushing = true;
            // Waiting a frame lets other events raised in the same frame be tracked before the
            // API's Flush runs.
            yield return null;

            var blockade = GlobalState.Get<IBlockadeService>();
            // The flush is held back for as long as the LowPerformance blockade is on, and events
            // tracked meanwhile are sent with it.
            while (blockade.IsBlocked(BlockadeType.LowPerformance))
            {
                yield return null;
            }

            this.analytics.Flush();

            // Dictionaries are released only after the API's Flush, so none that was passed to
            // TrackEvent is cleared and refilled before then.
            foreach (var eventValues in this.liveEventValues)
            {
                this.eventValuePool.Release(eventValues);
            }

            this.liveEventValues.Clear();
            this.flushing = false;
        }

        #endregion
    }
}
