/*
 * Receives a parameterless Notify call from an input handler's listener list.
 */
namespace UnityCore.Service.Input.Notification
{
	public interface IInputListener
	{
		void Notify();
	}
}
