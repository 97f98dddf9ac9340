using System;
namespace storekit.api.utils
{
    /// <summary>
    /// Helper class that provides unix timeformat.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// Unix epoch base time.
        /// </summary>
        public static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Provides unix time for the current UTC time in seconds.
        /// </summary>
        /// <returns>Unix time in seconds.</returns>
        public static long GetUnixTime()
        {
            // The cast truncates, so 1.9 seconds becomes 1.
            return (long)GetUnixTimeSpan().TotalSeconds;
        }

        /// <summary>
        /// Provides unix time for the specified UTC date in seconds.
        /// </summary>
        /// <param name="dateTime">UTC time to be converted.</param>
        /// <returns>Unix time in seconds.</returns>
        public static long GetUnixTimeOf(DateTime dateTime)
        {
            return (long)dateTime.Subtract(Epoch).TotalSeconds;
        }

        /// <summary>
        /// Provides TimeSpan since unix Epoch.
        /// </summary>
        public static TimeSpan GetUnixTimeSpan()
        {
            return DateTime.UtcNow.Subtract(Epoch);
        }
    }

}
