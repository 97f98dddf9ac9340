/*
 * Popup config that registers itself with the blockade service when it is constructed, unless its
 * type is Level. Cleanup removes it from the blockade service.
 */
using UnityCore.Service.Blockade;

namespace UnityCore.Service.Popup.Config
{
	public class BlockingPopupConfig : PopupConfig, IBlockade
	{
		public BlockingPopupConfig(BlockadeType blockadeType)
		{
			BlockadeType = blockadeType;
			if (BlockadeType != BlockadeType.Level)
			{
				GlobalState.Get<IBlockadeService>().Add(this);
			}
		}

		public virtual BlockadeType BlockadeType { get; private set; }

		public override void Cleanup()
		{
			GlobalState.Get<IBlockadeService>().Remove(this);
		}
	}
}
