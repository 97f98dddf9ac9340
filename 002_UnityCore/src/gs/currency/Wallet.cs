namespace gs.currency
{
    /// <summary>
    /// Wallet sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface Wallet
    {
    }
}
