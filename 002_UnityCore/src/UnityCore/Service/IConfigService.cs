/*
 * Holds the UnityCoreConfig; a base config can be registered and the config updated.
 */
using UnityCore.Model;

namespace UnityCore.Service
{
	public interface IConfigService : ISharedService
	{
		UnityCoreConfig Config { get; }

		void UpdateConfig();

		void RegisterBaseConfig(UnityCoreConfig config);
	}
}
