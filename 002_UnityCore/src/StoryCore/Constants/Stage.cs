namespace StoryCore.Constants
{
	/** STAGE
	 *  ---------------------------------------------------
	 *  Defines constant strings of elements on the stage
	 */

	public class Stage
	{
		// scenes
		public class Scenes
		{
			/// <summary>
			/// Name of the entry scene.
			/// </summary>
			public const string ENTRY_POINT 				= "MAIN";
		}

		// choices
		public class Choices
		{
            /// <summary>
            /// Markers and separators used in choice text.
            /// </summary>
            public const string TAP_ONLY_CHOICE = ">";
            public const string BLOCKING_CHOICE = ">>";
            public const char PREMIUM_CHOICE_SEPARATOR = '~';
            public const char ENERGY_CHOICE_SEPARATOR = '^';
        }
	}
}
