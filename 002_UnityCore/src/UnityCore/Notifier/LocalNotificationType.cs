/*
 * Kinds of local notification schedule: local time, refill, delay, future local time or since
 * install.
 */
namespace UnityCore.Notifier
{
	public enum LocalNotificationType
	{
		LocalTime,
		Refill,
		Delay,
        FutureLocalTime,
        SinceInstall
	}
}
