/*
 * A path walked in steps: Advance moves by a distance and returns a Vector3, and Complete marks
 * the end.
 */
using UnityEngine;

namespace UnityCore.Math.Paths
{
	public interface IPath
	{
		bool Complete { get; }

		Vector3 Advance(float distance);
	}
}
