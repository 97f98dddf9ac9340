/*
 * Analytics client that tracks named events with optional values, tracks purchases by product id
 * or MTXTrackingData with an optional bool callback, and flushes pending data.
 */
using System.Collections.Generic;
using System;
namespace gs.analytics
{
    public interface Analytics
    {
        void TrackEvent(string id,
                        IDictionary<string, object> values = null);

        void TrackMTX(string productId, IDictionary<string, object> values = null, Action<bool> callback = null);

        void TrackMTX(MTXTrackingData trackingData, Action<bool> callback = null);

        /* Call this when the game resumes. */
        void Flush();
    }
}
