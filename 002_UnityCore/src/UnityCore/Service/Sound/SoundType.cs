/*
 * Integer sound type ids; UI_CLICK is 0.
 */
namespace UnityCore.Service.Sound
{
	public static class SoundType
	{
		public const int UI_CLICK = 0;
	}
}
