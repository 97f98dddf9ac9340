using UnityCore.Utilities.Extensions;

namespace UnityCore.Math.Geometry
{
	using UnityEngine;
	using static Vector2Extensions;

	public static class LineSegment
	{
		public enum PointClassification
		{
			Inside, Outside, Colinear
		}

		/// <summary>
		/// Returns the classification (inside, outside, colinear) of where the point is relative to the line.
		/// </summary>
		/// <param name="start">Start of line segment.</param>
		/// <param name="end">End of line segment.</param>
		/// <param name="point">The point we are classifying.</param>
		/// <returns>The classification of the point.</returns>
		public static PointClassification Classify(Vector2 start, Vector2 end, Vector2 point)
		{
			// The tolerance of 1 applies to the raw Cross value, not to a distance. Values within
			// 1 of zero count as colinear.
			float cross = (end - start).Cross(point - start);
			if (Mathf.Abs(cross) <= 1f)
				return PointClassification.Colinear;
			else if (cross < 0)
				return PointClassification.Inside;
			else
				return PointClassification.Outside;
		}

		/// <summary>
		/// Check for intersection of two lines.
		/// </summary>
		/// <param name="start1">Segment start of line 1</param>
		/// <param name="end1">Segment end of line 1</param>
		/// <param name="start2">Segment start of line 2</param>
		/// <param name="end2">Segment end of line 2</param>
		/// <returns>The intersected point if any, zero if parallel lines</returns>
		public static Vector2 Intersect(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
		{
			Vector2 r = end1 - start1, s = end2 - start2;

			float denominator = r.Cross(s);
			// Parallel or coincident lines return Vector2.zero, which a caller cannot tell apart
			// from a real crossing at the origin.
			if (Mathf.Abs(denominator) <= Mathf.Epsilon)
			{
				return Vector2.zero;
			}

			// T is not clamped to 0..1, so the point lies on the infinite lines and may fall
			// outside both segments.
			float t = (start2 - start1).Cross(r) / denominator;

			return start2 + s * t;
		}
	}
}
