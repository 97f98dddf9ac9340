/*
 * String constants for inbox message types; the one shown is the admin gift type.
 */
namespace StoryCore.Component.UI.Inbox
{
	public static class MessageTypes
	{
		public const string ADMIN_GIFT = "adminGift";
	}
}
