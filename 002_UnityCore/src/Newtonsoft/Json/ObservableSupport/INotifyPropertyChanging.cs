/*
 * Exposes a single PropertyChanging event, delivered through PropertyChangingEventHandler.
 */
namespace Newtonsoft.Json.ObservableSupport
{
	public interface INotifyPropertyChanging
	{
		event PropertyChangingEventHandler PropertyChanging;
	}
}
