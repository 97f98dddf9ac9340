namespace UnityCore.Service.Input
{
	/// <summary>
	/// The service that routes device input to the listeners that asked for it.
	/// </summary>
	public interface IInputService : ISharedService
	{
	}
}
