/*
 * Callback target for per-update ticks.
 */
namespace UnityCore.Service.Update
{
	public interface IUpdateReceiver
	{
		void OnUpdate();
	}
}
