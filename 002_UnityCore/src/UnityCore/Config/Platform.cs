/*
 * Target platform names android, ios, web and desktop, with implicit values 0 to 3.
 */
namespace UnityCore.Config
{
	public enum Platform
	{
		android,
		ios,
		web,
		desktop
	}
}
