/*
 * Three-phase initialization hooks: pre-initialize, initialize and post-initialize.
 */
namespace UnityCore.Service.Initialization
{
	public interface IInitializable
	{
		void PreInitialize();

		void Initialize();

		void PostInitialize();
	}
}
