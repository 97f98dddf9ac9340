/*
 * Shared comparers that order points and 2D colliders by position: lower y first, then lower x
 * within the same y.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Utilities.Sorting {
	public static class SortingHelper {
		private static IComparer<Vector2> vector2Comparer = new Vector2ComparerImplementation();
		private static IComparer<Collider2D> collider2DComparer = new Collider2DComparerImplementation();

		public static IComparer<Vector2> Vector2Comparer {
			get {
				return vector2Comparer;
			}
		}

		public static IComparer<Collider2D> Collider2DComparer {
			get {
				return collider2DComparer;
			}
		}

		private class Vector2ComparerImplementation : IComparer<Vector2> {
			public int Compare(Vector2 first, Vector2 second) {
				var comparison = first.y.CompareTo(second.y);
				// For example, (5,1) sorts before (0,3), and (0,1) sorts before (5,1).
				return comparison == 0 ? first.x.CompareTo(second.x) : comparison;
			}
		}

		private class Collider2DComparerImplementation : IComparer<Collider2D> {
			public virtual int Compare(Collider2D first, Collider2D second) {
				// The Vector3 position converts to Vector2, so z is ignored.
				return Vector2Comparer.Compare(first.transform.position, second.transform.position);
			}
		}
	}
}
