/*
 * Builds the scrollable layout from its element list once global state is ready. Each element's
 * type picks a prefab from layout.prefabs, and any RelayScrollEvents found in the new child gets
 * relayTarget added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.UI.ScrollRect;
using StoryCore.Model;
using static StoryCore.Model.Layout;

namespace StoryCore.Component.UI.Layout {

    public class LayoutInitializer : ContainerInitializer<LayoutElementInitializer> {

        [SerializeField]
        public StoryCore.Model.Layout layout;
        [SerializeField]
        public UnityEngine.UI.ScrollRect relayTarget;

        /// <summary>
        /// Filled in Start before Initialize runs. A later prefab entry for the same type replaces
        /// an earlier one, and an element whose type has no entry makes the indexer throw.
        /// </summary>
        private Dictionary<ElementType, GameObject> typeMap = new Dictionary<ElementType, GameObject>();

        protected override void SetupChild(GameObject child) {
            RelayScrollEvents events = child.GetComponentInChildren<RelayScrollEvents>();
            if (events != null) {
                events.AddRelayTarget(relayTarget);
            }
        }

        protected override GameObject CreateChild(object item) {
            Element element = item as Element;
            return GameObject.Instantiate(typeMap[element.type], transform, false);
        }

        private void Start() {
            WhenGlobalStateIsReady(() => {
                layout.prefabs.ForEach((PrefabForType prefabForType) => {
                    typeMap[prefabForType.type] = prefabForType.prefab;
                });
                Initialize(layout.elements);
            });
        }

    }

}
