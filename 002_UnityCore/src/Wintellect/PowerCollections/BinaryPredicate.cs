/*
 * Delegate that tests a condition on two items of the same type.
 */
namespace Wintellect.PowerCollections
{
#pragma warning disable 1591	// XML Doc Comments are missing


	public delegate bool BinaryPredicate<T>(T item1, T item2);

#pragma warning restore 1591
}
