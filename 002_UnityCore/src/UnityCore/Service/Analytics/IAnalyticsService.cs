namespace UnityCore.Service.Analytics
{
	/// <summary>
	/// The service that sends game events to analytics.
	/// </summary>
	public interface IAnalyticsService : ISharedService
	{
	}
}
