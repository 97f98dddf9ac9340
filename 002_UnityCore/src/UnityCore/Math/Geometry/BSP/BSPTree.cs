/*
 * Builds a tree from one polygon, subtracts other polygons by splitting its root along their
 * edges, and collects leaf polygons reached as front children.
 */
using System.Collections.Generic;

namespace UnityCore.Math.Geometry.BSP
{
	public sealed class BSPTree
	{
		public BSPNode Root { get; private set; }

		public BSPTree(Polygon polygon)
		{
			Root = new BSPNode(polygon);
		}

		public List<Polygon> GetFrontLeaves()
		{
			if(Root.IsLeaf)
			{
				return new List<Polygon>() { Root.Polygon };
			}

			return GetFrontLeaves(new List<Polygon>(), Root);
		}

		public void Subtract(Polygon polygon)
		{
			bool cut = false;
			// Each edge is passed end-first, from vertex i+1 back to vertex i, and the modulo
			// closes the loop; with three indices the edges are (1,0), (2,1), (0,2).
			for(int i = 0, l = polygon.Indices.Length; i < l; i++)
			{
				cut |= Root.Split(
					polygon.Vertices[polygon.Indices[(i + 1) % l]],
					polygon.Vertices[polygon.Indices[i]]
				);
			}

			// Culls the root only when no edge split anything and the root is still a leaf.
			if(!cut && Root.IsLeaf)
			{
				Root.Cull();
			}
		}

		/// <summary>
		/// Adds every leaf that is a front child, descending into both front and back subtrees.
		/// </summary>
		private List<Polygon> GetFrontLeaves(List<Polygon> leaves, BSPNode node)
		{
			if(node.Front != null)
			{
				if(node.Front.IsLeaf)
				{
					leaves.Add(node.Front.Polygon);
				}

				GetFrontLeaves(leaves, node.Front);
			}

			if(node.Back != null)
			{
				GetFrontLeaves(leaves, node.Back);
			}

			return leaves;
		}
	}
}
