/*
 * Unix-time helpers measured from the Unix epoch; the class shadows System.DateTime, so the system
 * type is written out in full.
 */
using System;

namespace UnityCore.Utilities {
	public static class DateTime {
		public static readonly System.DateTime Epoch = new System.DateTime(1970, 1, 1);

		public static Int64 GetUnixTime() {
			return (Int64)GetUnixTimeSpan().TotalSeconds;
		}

		/// <summary>
		/// Subtract ignores DateTimeKind, so the input is taken at its wall-clock value; the cast
		/// drops fractions, e.g. 90.9 seconds gives 90.
		/// </summary>
		public static Int64 GetUnixTimeOf(System.DateTime dateTime) {
			return (Int64)dateTime.Subtract(Epoch).TotalSeconds;
		}

		public static Int64 GetUnixTimeInMilliseconds() {
			return (Int64)GetUnixTimeSpan().TotalMilliseconds;
		}

		public static TimeSpan GetUnixTimeSpan() {
			return System.DateTime.UtcNow.Subtract(Epoch);
		}
	}
}
