namespace gs.clan
{
    /// <summary>
    /// Clan sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface ClanManager
    {
    }
}
