/*
 * Fades an Image from its color at construction toward a target color, then snaps to the target
 * and calls an optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Utilities.Mutation {
	public class LerpColor : BaseMutateOverTime {
		private Image image;
		private Color originColor;
		private Color targetColor;
		private Action callback;

		/// <summary>
		/// Changes only alpha, keeping the image's current red, green and blue.
		/// </summary>
		public LerpColor(Image image, Single targetAlpha, Action callback)
			: this(image, new Color(image.color.r, image.color.g, image.color.b, targetAlpha), callback) {
		}

		public LerpColor(Image image, Color targetColor, Action callback) {
			this.image = image;
			// The origin is captured here rather than in Prepare, so color changes made before the
			// run starts are overridden.
			this.originColor = image.color;
			this.targetColor = targetColor;
			this.callback = callback;
		}

		public override void Mutate(Single elapsedTime, Single duration) {
			// Color.Lerp clamps the fraction to 0..1, so a last frame past the duration lands on
			// the target.
			image.color = Color.Lerp(this.originColor, this.targetColor, elapsedTime / duration);
		}

		public override void Complete() {
			image.color = this.targetColor;
			if (this.callback != null) {
				this.callback();
			}
		}
	}
}
