/*
 * Core popup type ids 0 to 6; the StoryCore PopupType ids start at 100, so the two ranges stay
 * separate.
 */
namespace UnityCore.Service.Popup
{
	public static class PopupType
	{
		public const int GENERIC = 0;
		public const int SETTINGS = 1;
		public const int DEFAULT_STORE = 2;
		public const int NO_CONNECTION = 3;
		public const int GENERIC_TOAST = 4;
		public const int WEB_VIEW = 5;
		public const int STORE_ERROR = 6;
	}
}
