/*
 * Pairs a vertex list with an index array giving their order; the enumerable constructor copies
 * vertices into a new list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Math.Geometry
{
	public class Polygon
	{
		public Polygon(List<Vector2> vertices, int[] indices)
		{
			Vertices = vertices;
			Indices = indices;
		}

		public Polygon(IEnumerable<Vector2> vertices, int[] indices) : this(new List<Vector2>(vertices), indices) { }

		public List<Vector2> Vertices { get; private set; }
		public int[] Indices { get; private set; }
	}
}
