/*
 * Extends the shared user state service with stories, purchasables and notifications state.
 */
using UnityCore.Service;

namespace StoryCore.State
{
	public interface ISCUserStateService : IUserStateService
    {
        Stories stories { get; }
        Purchasables purchasables { get; }
        Notifications notifications { get; }
    }
}
