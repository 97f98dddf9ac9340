namespace gs
{
    /// <summary>
    /// Entry point to the backend client. Api is null until GSDescriptor has built the client.
    /// </summary>
    public static class GS
    {
        public static Client Api { get; internal set; }
    }
}
