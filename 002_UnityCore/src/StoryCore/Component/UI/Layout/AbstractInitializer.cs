/*
 * Base for layout components that are set up from either a single item or a collection passed as
 * an object.
 */
using UnityCore;
using UnityEngine;

namespace StoryCore.Component.UI.Layout {
	public abstract class AbstractInitializer : UnityCoreBehaviour {
		public abstract void Initialize(object itemOrCollection);
	}
}
