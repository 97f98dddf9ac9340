/*
 * A blockade with a fixed type and owner, which code without a scene component can add to and
 * remove from the blockade service.
 */
namespace UnityCore.Service.Blockade
{
	public sealed class BlockadeToken : IBlockade
	{
		public BlockadeToken(object owner, BlockadeType type)
		{
			Owner = owner;
			BlockadeType = type;
		}

		public object Owner { get; private set; }
		public BlockadeType BlockadeType { get; private set; }
	} // class BlockadeToken : IBlockade
}
