/*
 * Bit flags for what a blockade blocks, combined with OR: Popups | Input is 5, and All (-1) has
 * every bit set.
 */
using System;

namespace UnityCore.Service.Blockade
{
	[Flags]
	public enum BlockadeType
	{
		All = -1,
		None = 0,

		Popups = 1 << 0,
		SceneChange = 1 << 1,
		Input = 1 << 2,
        Loading = 1 << 3,
        LowPerformance = 1 << 4,
        Connection = 1 << 5,
        Placements = 1 << 6,
        StoryCore = 1 << 7,
        Level = 1 << 8
	}
}
