 
/*
 * State holder with a settable long quantity.
 */
namespace UnityCore.State
{
	public interface IQuantityStateHandler 
	{
		long quantity { get; set; }
	}
}
