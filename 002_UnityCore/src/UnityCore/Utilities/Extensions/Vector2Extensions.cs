/*
 * Returns the 2D cross product, which is positive when other turns counterclockwise from vector,
 * e.g. (1,0) with (0,1) gives 1.
 */
using System;
using UnityEngine;

namespace UnityCore.Utilities.Extensions {
	public static class Vector2Extensions {
		public static Single Cross(this Vector2 vector, Vector2 other) {
			return vector.x * other.y - vector.y * other.x;
		}
	}
}
