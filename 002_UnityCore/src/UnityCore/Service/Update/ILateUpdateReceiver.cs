/*
 * Callback target for late-update ticks.
 */
namespace UnityCore.Service.Update
{
	public interface ILateUpdateReceiver
	{
		void OnLateUpdate();
	}
}
