/*
 * Gives no-op defaults for all three steps, so a subclass overrides only the steps it needs.
 */
using System;

namespace UnityCore.Utilities.Mutation {
	public abstract class BaseMutateOverTime : IMutateOverTime {
		public virtual void Prepare() {
		}

		public virtual void Mutate(Single elapsedTime, Single duration) {
		}

		public virtual void Complete() {
		}
	}
}
