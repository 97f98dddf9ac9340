/*
 * An IDictionary that also hands out the dictionary object it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedDictionary : IDictionary
    {
        object UnderlyingDictionary { get; }
    }
}
