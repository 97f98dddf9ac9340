namespace UnityCore.Event
{
	/// <summary>
	/// Marker of everything sent through the event service. Handlers are found by the event's own
	/// class, not by the classes or interfaces it derives from.
	/// </summary>
	public interface IGameEvent
	{
	}
}
