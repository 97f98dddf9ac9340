/*
 * Numeric helpers for integer comparison, half-open integer ranges and squared 2D distance.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Utilities {
	public static class Math {
		public const Single COS_30_DEGREES = 0.8660254f;

		public static Int32 CompareInts(Int32 val1, Int32 val2) {
			return val1.CompareTo(val2);
		}

		public static IEnumerable<Int32> Range(Int32 maxValue) {
			return Range(0, maxValue);
		}

		public static IEnumerable<Int32> Range(Int32 minValue, Int32 maxValue) {
			// Yields from minValue up to but not including maxValue, e.g. Range(2, 5) gives 2, 3,
			// 4; yields nothing when minValue >= maxValue.
			for (var number = minValue; number < maxValue; number++) {
				yield return number;
			}
		}

		/// <summary>
		/// Skips the square root, e.g. (0,0) to (3,4) gives 25.
		/// </summary>
		public static Single SquareDistance(Single x1, Single y1, Single x2, Single y2) {
			return (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
		}
	}
}
