/*
 * A placement checks whether an integer id is available and shows it.
 */
namespace UnityCore.Service.Placement
{
	public interface IPlacement
	{
		bool IsAvailable(int id);

		void Show(int id);
	}
}
