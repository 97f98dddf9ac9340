/*
 * Gives a curve's end time as its last key's time; a curve with no keys throws.
 */
using System;
using UnityEngine;

namespace UnityCore.Utilities.Extensions {
	public static class AnimationCurveExtensions {
		public static Single EndTime(this AnimationCurve curve) {
			return curve.keys[curve.keys.Length - 1].time;
		}
	}
}
