namespace gs.chat
{
    /// <summary>
    /// Chat sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface ChatManager
    {
    }
}
