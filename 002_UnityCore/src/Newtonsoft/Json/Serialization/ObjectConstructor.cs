/*
 * Delegate that creates an object from a params argument array, so it can be called with any
 * number of arguments.
 */
namespace Newtonsoft.Json.Serialization
{
	public delegate object ObjectConstructor<T>(params object[] args);
}
