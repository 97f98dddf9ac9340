using System;
using System.Collections.Generic;
using gs.data;

namespace gs.analytics
{
    /// <summary>
    /// Keeps tracked events until Flush sends them to the server. Values are copied when tracked,
    /// since callers reuse their dictionaries.
    /// </summary>
    public class GSAnalytics : Analytics
    {
        private readonly GSClient client;
        private List<object> events = new List<object>();

        public GSAnalytics(GSClient client)
        {
            this.client = client;
        }

        public void TrackEvent(string id, IDictionary<string, object> values = null)
        {
            events.Add(Event(id, values));
        }

        /// <summary>
        /// Sent at once, as an event named "mtx" carrying the product id; the callback receives
        /// whether the server recorded it.
        /// </summary>
        public void TrackMTX(string productId, IDictionary<string, object> values = null, Action<bool> callback = null)
        {
            var mtx = Event("mtx", values);
            mtx["productId"] = productId;
            Send(new List<object> { mtx }, callback);
        }

        public void TrackMTX(MTXTrackingData trackingData, Action<bool> callback = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Events the server fails to take are dropped.
        /// </summary>
        public void Flush()
        {
            if (events.Count == 0)
                return;

            Send(events, null);
            events = new List<object>();
        }

        private static Dictionary<string, object> Event(string id, IDictionary<string, object> values)
        {
            return new Dictionary<string, object>
            {
                { "id", id },
                { "time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "values", JSON.LaxParse<object>(JSON.Stringify(values)) }
            };
        }

        private void Send(List<object> trackedEvents, Action<bool> callback)
        {
            client.Send("track", Data.Obj("events", trackedEvents), response =>
            {
                if (callback != null)
                {
                    callback(!response.ContainsKey("error"));
                }
            });
        }
    }
}
