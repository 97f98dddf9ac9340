/*
 * Keeps added blockades and answers whether a given blockade type is blocked.
 */
namespace UnityCore.Service.Blockade
{
	public interface IBlockadeService : ISharedService
    {
        void Add(IBlockade blockade);
        void Remove(IBlockade blockade);
        bool IsBlocked(BlockadeType type);
	}
}
