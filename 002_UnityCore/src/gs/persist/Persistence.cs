namespace gs.persist
{
    /// <summary>
    /// Client persistence sub-interface; the game uses none of its members.
    /// </summary>
    public interface Persistence
    {
    }
}
