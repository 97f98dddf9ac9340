namespace gs
{
    /// <summary>
    /// Services handed to a SyncOp along with the state; the game uses none of its members.
    /// </summary>
    public interface SyncOpServices
    {
    }
}
