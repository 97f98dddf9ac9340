namespace gs.dlc
{
    /// <summary>
    /// Downloadable content sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface DLC
    {
    }
}
