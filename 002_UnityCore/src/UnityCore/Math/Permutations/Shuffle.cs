/*
 * Shuffles a list in place using one shared Random.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Math.Permutations
{
	public static class Shuffle
	{
		private static Random rng = new Random();

		public static void FisherYates<T>(List<T> items)
		{
			int n = items.Count;
			while (n > 1)
			{
				// Picks k from 0 to n-1, then n drops to that last slot, which swaps with k,
				// possibly itself.
				int k = rng.Next(n--);
				T temp = items[n];
				items[n] = items[k];
				items[k] = temp;
			}
		}
	}
}
