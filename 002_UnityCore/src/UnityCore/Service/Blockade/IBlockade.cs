/*
 * A blockade reports which BlockadeType flags it applies.
 */
namespace UnityCore.Service.Blockade
{
	public interface IBlockade
	{
		BlockadeType BlockadeType { get; }
	}
}
