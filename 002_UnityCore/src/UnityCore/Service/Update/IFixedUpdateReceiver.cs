/*
 * Callback target for fixed-update ticks.
 */
namespace UnityCore.Service.Update
{
	public interface IFixedUpdateReceiver
	{
		void OnFixedUpdate();
	}
}
