using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityCore.Math.Geometry.BSP
{
	/// <summary>
	/// A polygon that splitting lines divide into a front part, outside the line, and a back part,
	/// inside it (as LineSegment.Classify tells them apart).
	/// </summary>
	public sealed class BSPNode
	{
		private bool culled;

		public BSPNode(Polygon polygon)
		{
			Polygon = polygon;
		}

		public Polygon Polygon { get; private set; }
		public BSPNode Front { get; private set; }
		public BSPNode Back { get; private set; }

		/// <summary>
		/// A node that was split, or culled, is no longer a leaf.
		/// </summary>
		public bool IsLeaf
		{
			get { return !culled && Front == null && Back == null; }
		}

		/// <summary>
		/// A leaf crossed by the line gets both parts as children. A leaf wholly outside the line
		/// gets its polygon as front child only; one wholly inside stays a leaf. A node already split
		/// passes the line on to its back part only, since its front part is outside an earlier
		/// line. Returns whether a polygon was cut.
		/// </summary>
		public bool Split(Vector2 start, Vector2 end)
		{
			if (culled)
			{
				return false;
			}

			if (!IsLeaf)
			{
				return Back != null && Back.Split(start, end);
			}

			List<Vector2> front = new List<Vector2>();
			List<Vector2> back = new List<Vector2>();

			for (int i = 0, l = Polygon.Indices.Length; i < l; i++)
			{
				Vector2 current = Polygon.Vertices[Polygon.Indices[i]];
				Vector2 next = Polygon.Vertices[Polygon.Indices[(i + 1) % l]];
				LineSegment.PointClassification currentSide = LineSegment.Classify(start, end, current);
				LineSegment.PointClassification nextSide = LineSegment.Classify(start, end, next);

				// A vertex on the line belongs to both parts.
				if (currentSide != LineSegment.PointClassification.Outside)
				{
					back.Add(current);
				}
				if (currentSide != LineSegment.PointClassification.Inside)
				{
					front.Add(current);
				}

				// An edge from one side to the other adds the crossing point to both parts.
				if (currentSide != nextSide &&
					currentSide != LineSegment.PointClassification.Colinear &&
					nextSide != LineSegment.PointClassification.Colinear)
				{
					Vector2 crossing = LineSegment.Intersect(start, end, current, next);
					back.Add(crossing);
					front.Add(crossing);
				}
			}

			if (front.Count >= 3 && back.Count >= 3)
			{
				Front = new BSPNode(CreatePolygon(front));
				Back = new BSPNode(CreatePolygon(back));
				return true;
			}

			if (back.Count < 3)
			{
				Front = new BSPNode(Polygon);
			}

			return false;
		}

		/// <summary>
		/// Drops the polygon: the node stops being a leaf and is not split any more.
		/// </summary>
		public void Cull()
		{
			culled = true;
			Polygon = null;
		}

		private static Polygon CreatePolygon(List<Vector2> vertices)
		{
			return new Polygon(vertices, Enumerable.Range(0, vertices.Count).ToArray());
		}
	}
}
