namespace gs.friend
{
    /// <summary>
    /// Friends sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface FriendManager
    {
    }
}
