namespace gs.net
{
    /// <summary>
    /// A request signed by Authentication; the game uses none of its members.
    /// </summary>
    public class NetworkRequest
    {
    }
}
