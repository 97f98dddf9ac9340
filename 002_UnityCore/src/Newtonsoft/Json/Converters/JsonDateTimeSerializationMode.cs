/*
 * Modes for serializing date-time values: local, UTC, unspecified or keeping the value's own kind.
 */
namespace Newtonsoft.Json.Converters
{
    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind,
    }
}
