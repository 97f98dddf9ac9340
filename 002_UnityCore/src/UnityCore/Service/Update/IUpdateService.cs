/*
 * Gives separate receiver lists for update, late-update and fixed-update callbacks.
 */
namespace UnityCore.Service.Update
{
    public interface IUpdateService : ISharedService
    {
        IUpdateReceiverList<IUpdateReceiver> Updates { get; }
        IUpdateReceiverList<ILateUpdateReceiver> LateUpdates { get; }
        IUpdateReceiverList<IFixedUpdateReceiver> FixedUpdates { get; }
    }
}
