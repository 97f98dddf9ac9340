/*
 * App store identifiers; amazon sits beside ios, android, webgl and windows.
 */
namespace UnityCore.Config
{
	public enum StoreType
	{
		ios,
		android,
		amazon,
		webgl,
		windows
	}
}
