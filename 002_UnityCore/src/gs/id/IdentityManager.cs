namespace gs.id
{
    /// <summary>
    /// Identity sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface IdentityManager
    {
    }
}
