/*
 * Registers an initializable target together with the initializables it depends on.
 */
namespace UnityCore.Service.Initialization
{
	public interface IInitializerService : ISharedService
	{
		void Register(IInitializable target, params IInitializable[] dependencies);
	}
}
