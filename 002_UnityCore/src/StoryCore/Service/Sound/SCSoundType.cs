/*
 * Story sound type ids 100 to 103, kept apart from the UnityCore SoundType id 0.
 */
namespace StoryCore.Service.Sound
{
	public static class SCSoundType
	{
		public const int TICKET_SPEND = 100;
		public const int ERROR_POPUP_LAUNCH = 101;
		public const int GEMS_ADDED = 102;
		public const int PREMIUM_CHOICE_SELECTED = 103;
	}
}
