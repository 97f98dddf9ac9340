/*
 * Choices for handling a duplicate on insert: insert first, insert last, replace first, replace
 * last or do nothing.
 */
namespace Wintellect.PowerCollections
{
#pragma warning disable 1591	// XML Doc Comments are missing


    internal enum DuplicatePolicy
    {
        InsertFirst, InsertLast, ReplaceFirst, ReplaceLast, DoNothing
    }



#pragma warning restore 1591
}
