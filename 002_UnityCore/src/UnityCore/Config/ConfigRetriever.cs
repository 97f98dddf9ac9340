/*
 * Supplies the active UnityCoreConfig: either the registered base or an overlay that UpdateConfig
 * builds from the base and the server config. Debug builds whose base is marked development get
 * the base, as does any build before an overlay exists.
 */
using gs.log;
using Newtonsoft.Json;
using UnityCore.Model;
using UnityCore.Service;
using UnityEngine;

namespace UnityCore.Config
{
    public class ConfigRetriever : IConfigService
    {
        private UnityCoreConfig baseConfig;
        private UnityCoreConfig overlayConfig;

        public UnityCoreConfig Config
        {
            get
            {
                return Debug.isDebugBuild && baseConfig.development || overlayConfig == null ? baseConfig : overlayConfig;
            }
        }

        public void Initialize()
        {
        }

        public void RegisterBaseConfig(UnityCoreConfig config)
        {
            baseConfig = config;
        }

        public void UpdateConfig()
        {
            overlayConfig = UnityEngine.Object.Instantiate(baseConfig);
            // The server config is serialized to JSON and applied with FromJsonOverwrite, so only
            // the fields it contains replace the cloned base values.
            JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(gs.GS.Api.Config), overlayConfig);
        }
    }
}
