/*
 * Supplies the config_id and config_val keys from an AppConfigEvent; config_val is the event's int
 * value, returned boxed.
 */
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class AppConfigDataSource : AnalyticsDataSource
    {
        private const string CONFIG_ID = "config_id";
        private const string CONFIG_VALUE = "config_val";

        [DataProvider(CONFIG_ID)]
        private object ConfigID (AppConfigEvent gameEvent)
        {
            return gameEvent.configID;
        }

        [DataProvider(CONFIG_VALUE)]
        private object ConfigValue (AppConfigEvent gameEvent)
        {
            return gameEvent.configValue;
        }
    }
}
