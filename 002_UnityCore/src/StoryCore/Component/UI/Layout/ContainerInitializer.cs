using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityCore;

namespace StoryCore.Component.UI.Layout {

    /// <summary>
    /// Generic implementation of initializing list containers. Containers will generate any UI object specified
    /// in the childPrefab variable for each element returned in the GetDataFromSource method. Control screen
    /// layout elements with an initializer, and control the UI elements of list entries with the NextInitializer
    /// type.
    /// </summary>
    /// <typeparam name="NextInitializer">Initializer type for generated UI entries.</typeparam>
    public class ContainerInitializer<NextInitializer> : AbstractInitializer
      where NextInitializer : AbstractInitializer {

        [SerializeField]
        private GameObject childPrefab;

        /// <summary>
        /// Initialize the container with the specified source. 
        /// </summary>
        /// <param name="source">Container source.</param>
        public override void Initialize(object source) {
            // Each item gets its own child, and every NextInitializer under that child receives
            // the same item, so one entry can carry several initializers. The source must be
            // enumerable, or an override must supply the data, because a null sequence makes the
            // foreach throw.
            foreach (var item in GetDataFromSource(source)) {
                GameObject child = CreateChild(item);
                // SetupChild runs before any entry initializer, so wiring such as scroll relays is
                // in place by the time an entry initializes.
                SetupChild(child);
                foreach (var initializer in child.GetComponentsInChildren<NextInitializer>()) {
                    initializer.Initialize(item);
                }
            }
        }

        /// <summary>
        /// Create enumerable data based on <see cref="source"/>, which defaults to casting the source to an enumerable.
        /// Override this method to create containers that change what objects are passed to the initializers for entries.
        /// </summary>
        /// <returns>The data from source.</returns>
        /// <param name="source">Source.</param>
        public virtual IEnumerable GetDataFromSource(object source) {
            return source as IEnumerable;
        }

        /// <summary>
        /// Create a child UI elemenet for the source iterable item. Defaults to creating copies of childPrefab.
        /// Override to create a different child structure.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="item">Source item.</param>
        protected virtual GameObject CreateChild(object item) {
            // The copy is parented to this container with worldPositionStays false, so it keeps
            // the prefab's local layout values.
            return GameObject.Instantiate(childPrefab, transform, false);
        }

        /// <summary>
        /// Method to setup any child before <see cref="NextInitializer"/>s are triggered.
        /// </summary>
        /// <param name="child">Child element.</param>
        protected virtual void SetupChild(GameObject child) {
        }

    }

}
