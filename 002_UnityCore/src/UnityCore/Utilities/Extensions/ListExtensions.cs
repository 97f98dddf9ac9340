/*
 * List helpers for moving one item to a given index and for sorting by a derived key.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Utilities.Extensions {
	public static class ListExtensions {
		public static void Swap<T>(this List<T> list, T item, Int32 newIndex) {
			var oldIndex = list.IndexOf(item);
			if (oldIndex < 0 || newIndex == oldIndex) {
				return;
			}

			// Exchanges places with whatever sits at newIndex, e.g. [a, b, c] with Swap(a, 2)
			// gives [c, b, a]; only the first occurrence of item moves.
			var value = list[newIndex];
			list[newIndex] = item;
			list[oldIndex] = value;
		}

		public static void SortOn<T, R>(this List<T> list, Func<T, R> selector) where R : IComparable {
			list.Sort((left, right) => selector(left).CompareTo(selector(right)));
		}
	}
}
