namespace gs.gifting
{
    /// <summary>
    /// Gifting sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface Gifting
    {
    }
}
