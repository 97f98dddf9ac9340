namespace gs
{
    /// <summary>
    /// Full tracking data of a purchase, for Analytics.TrackMTX; the game tracks purchases by
    /// product id instead, so it carries nothing.
    /// </summary>
    public class MTXTrackingData
    {
    }
}
