/*
 * Fills a layout section with story entries and removes the whole section when it has too few.
 * Stories come from the element's explicit ID list plus a capped share from each of its
 * categories, deduplicated and sorted by sortOrder. The section is dropped at once if the built
 * list is short. It is checked again when the loading blockade ends, since entries can remove
 * themselves while loading.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityCore.Utilities.Extensions;
using UnityCore;
using UnityCore.Service.Event;
using UnityCore.Service.Blockade;
using StoryCore.Model;
using StoryCore.Enums;
using static StoryCore.Model.Layout;

namespace StoryCore.Component.UI.Layout {

    public class LayoutElementInitializer : ContainerInitializer<StoryInitializer> {

        [SerializeField]
        private GameObject parentContainer;

        /// <summary>
        /// Minimum entry count, copied from the element so the later recount can use it.
        /// </summary>
        private long minStories;

        public override void Initialize(object source) {
            var element = (source as Element);
            minStories = element.minStories;
            // Counting before base creates any children avoids building a section that would be
            // destroyed; the handler below is registered only when this check passes.
            if(GetDataFromSource(source).Cast<object>().Count() < minStories){
                Destroy(parentContainer, 0.2f);
                return;
            }
            base.Initialize(source);
            GlobalState.Get<IEventService>().AddEventHandler<StopBlockadeEvent>(OnStopLoadingScreen);
        }

        public override IEnumerable GetDataFromSource(object source) {
            StoryList storyList = StoryList.Get();
            HashSet<Story> stories = new HashSet<Story>();
            Element element = source as Element;
            stories.UnionWith(
                element.stories.Select((long storyID) => { return storyList[storyID]; })
                .Where((Story story) => { return story != null; })
            );
            // The cap is split evenly and truncated: 10 across 3 categories gives 3 each. With no
            // categories the divisor is 1 and the loop adds nothing.
            int maxPerCategory = (int)(element.maxCategoryStories / Mathf.Max(element.categories.Count, 1));
            element.categories.ForEach((HubCategories category) => {
                stories.UnionWith(storyList[category].Take<Story>(maxPerCategory));
            });
            return stories.ToList<Story>().OrderBy((Story story) => story.sortOrder);
        }

        private void OnStopLoadingScreen(StopBlockadeEvent gameEvent) {
            if (gameEvent.Type == BlockadeType.Loading) {
                GlobalState.Get<IEventService>().RemoveEventHandler<StopBlockadeEvent>(OnStopLoadingScreen);
                StoryInitializer[] children = GetComponentsInChildren<StoryInitializer>();
                if (children.Length < minStories) {
                    Destroy(parentContainer, 0.2f);
                }
            }
        }
    }

}
