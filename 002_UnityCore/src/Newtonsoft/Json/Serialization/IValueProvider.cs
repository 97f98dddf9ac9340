/*
 * Writes and reads a member value on whichever target object is passed in.
 */
namespace Newtonsoft.Json.Serialization
{
	public interface IValueProvider
	{
		void SetValue(object target, object value);

        object GetValue(object target);
	}
}
