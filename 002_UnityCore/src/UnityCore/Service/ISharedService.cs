/*
 * Base contract for shared services: each one implements Initialize.
 */
namespace UnityCore.Service
{
	public interface ISharedService
	{
		void Initialize();
	}
}
