/*
 * Keeps the story handed to an entry for subclasses and passes it to the onInitialize listeners;
 * an item that is not a Story arrives as null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityCore;
using StoryCore.Model;
using StoryCore.State;

namespace StoryCore.Component.UI.Layout {

    public class StoryInitializer : AbstractInitializer {

        [SerializeField]
        StoryEvent onInitialize;
        protected Story story;

        [Serializable]
        public class StoryEvent : UnityEvent<Story> { };
        
        public override void Initialize(object item) {
            this.story = item as Story;
            onInitialize.Invoke(story);
        }

    }

}
