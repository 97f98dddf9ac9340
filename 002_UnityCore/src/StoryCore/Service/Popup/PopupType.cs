/*
 * Integer popup type ids for story screens, numbered 100 to 119, so they do not overlap the
 * UnityCore PopupType ids 0 to 6.
 */
namespace StoryCore.Service.Popup
{
	public static class PopupType
	{
		/// <summary>
		/// These are const, so callers compile the numbers in, and changing a value means
		/// rebuilding the code that uses it.
		/// </summary>
		public const int PRE_STORY = 100;
		public const int TICKET_STORE = 101;
		public const int SUBSCRIPTION_STORE = 102;
		public const int END_OF_STORY = 103;
		public const int CATEGORY = 104;
		public const int GENERIC_VARIANT = 105;
		public const int SEARCH = 106;
		public const int PLAYER_INPUT_TEXT = 107;
		public const int VIDEO_AD = 108;
		public const int PLAYER_INPUT_AVATAR = 109;
		public const int DEBUG = 110;
		public const int INBOX = 111;
		public const int EMPTY_INBOX = 112;
		public const int TOLLBOOTH = 113;
		public const int PLAYER_SUBSCRIBED = 114;
		public const int OUT_OF_TICKETS = 115;
		public const int OUT_OF_GEMS = 116;
		public const int RATING_PROMPT = 117;
		public const int RATING_POSITIVE = 118;
		public const int RATING_NEGATIVE = 119;
	}
}
