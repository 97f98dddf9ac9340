/*
 * Events raised when blockade types start or stop; Type carries only the flags that changed.
 */
using UnityCore.Event;

namespace UnityCore.Service.Blockade
{
	public abstract class BlockadeEvent : IGameEvent
	{
		public BlockadeType Type { get; set; }
		/// <summary>
		/// True only when every flag of typesToCheck is set in Type.
		/// </summary>
		public bool Contains(BlockadeType typesToCheck)
		{
			return (Type & typesToCheck) == typesToCheck;
		}
	} // class BlockadeEvent
} // namespace UnityCore.Service.Blockade
namespace UnityCore.Service.Blockade
{
	public sealed class StartBlockadeEvent : BlockadeEvent
	{ }
	public sealed class StopBlockadeEvent : BlockadeEvent
	{ }
}
