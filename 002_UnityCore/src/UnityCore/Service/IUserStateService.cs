/*
 * Shared user state: payment, subscription and Facebook-connection values, plus session, settings
 * and tutorial state objects and a Reinitialize call.
 */
using UnityCore.State;

namespace UnityCore.Service
{
	public interface IUserStateService : ISharedService
    {
        long hasPaid { get; set; }
        bool subscribed { get; set; }
        bool hasConnectedFacebook { get; set; }
        BaseSessions sessions { get; }
        BaseSettings settings { get; }
        BaseTutorials tutorials { get; }

        void Reinitialize();
	}
}
