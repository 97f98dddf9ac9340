/*
 * Game event carrying a config id and an int value, which AppConfigDataSource reads for its
 * config_id and config_val providers.
 */
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Events
{
    public class AppConfigEvent : IGameEvent
    {
        public string configID;
        public int configValue;

        public AppConfigEvent (string configID, int configValue)
        {
            this.configID = configID;
            this.configValue = configValue;
        }
    }
}
