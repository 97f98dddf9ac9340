namespace gs.events
{
    /// <summary>
    /// Server events sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface ServerEvents
    {
    }
}
