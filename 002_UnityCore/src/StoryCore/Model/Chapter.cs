using System;

namespace StoryCore.Model
{
	// ------------------------------------------------------------------------
	/// A chapter of a story: its unlock cost and the ink story of each variant
	// ------------------------------------------------------------------------
	[Serializable]
	public class Chapter
	{
		public long ticketCost;
		public long gemCost;
		public Variant[] variants;

		[Serializable]
		public class Variant
		{
			/// <summary>
			/// Name of the TextAsset holding the chapter's compiled ink JSON.
			/// </summary>
			public string inkJSONAsset;
		}
	}
}
