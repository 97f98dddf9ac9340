/*
 * String constants for ink tags: dialogue block kinds, dramatic pause, fill rate and inline
 * pictures, plus story tab tags marking new and top-pick stories.
 */
namespace StoryCore.Constants
{
	/** TAGS
	 *  ---------------------------------------------------
	 *  Defines constant strings representing InkTags
	 */

	public class Tags
	{
		// tags specifying language blocks
		public class Dialogue
		{
			public const string SPEECH              	= "speech";
			public const string THOUGHT             	= "thought";
			public const string NARRATION           	= "narration";
			public const string DRAMATIC_PAUSE      	= "pause";

			/// <summary>
			/// These two are camel-cased, unlike the lowercase block kinds above.
			/// </summary>
			public const string FILL_RATE_PER_SECOND	= "fillRate";
			public const string INLINE_PICTURE          = "inlinePicture";
		}

		public class Story
		{
			public const string NEW_TAB_TAG     = "new";
			public const string TOP_PICK_TAB_TAG  = "top-pick";
		}
	}
}
