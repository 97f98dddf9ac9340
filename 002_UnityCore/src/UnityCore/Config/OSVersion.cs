/*
 * Operating system identifiers: iPhone, Android, webgl and windows, with implicit values 0 to 3.
 */
namespace UnityCore.Config
{
	public enum OSVersion
	{
		iPhone,
		Android,
		webgl,
		windows
	}
}
