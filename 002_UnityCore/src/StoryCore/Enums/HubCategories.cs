/*
 * Hub story categories with fixed values 0 to 9; each Description holds the upper-case label, e.g.
 * ScienceFictionFantasy carries "SCI-FI/FANTASY". Because the values are explicit, reordering
 * members keeps stored integers unchanged.
 */
using System.ComponentModel;

namespace StoryCore.Enums
{
	public enum HubCategories
	{
		[Description("COMEDY")] Comedy = 0,
		[Description("FEATURED")] Featured = 1,
		[Description("HORROR")] Horror = 2,
		[Description("MOST POPULAR")] MostPopular = 3,
		[Description("MYSTERY")] Mystery = 4,
		[Description("NEW RELEASES")] NewReleases = 5,
		[Description("ROMANCE")] Romance = 6,
		[Description("SCI-FI/FANTASY")] ScienceFictionFantasy = 7,
		[Description("THRILLER")] Thriller = 8,
		[Description("MY STORIES")] MyStories = 9,
	}
}
