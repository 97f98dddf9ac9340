/*
 * Loads an actor's settings from its Ink story and keeps them current. The constructor reads meta
 * tags from the story's "<name>_DATA" include and turns them into typed values, keyed by the
 * integer constants of MetaTagTypes. It then subscribes to avatar and color change events and to
 * story variables named after the actor. Every later change, from an event or an Ink variable,
 * goes through the indexer, which stores the value and tells the parent InkActor which key
 * changed. Subclasses extend ParseData and AddEventListeners for extra tags.
 */
using gs;
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Event.Stage.Actor;
using StoryCore.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Event;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Ink {
    /// <summary>
    /// Represents an <see cref="global::Ink.Runtime.Story"/>'s Actor metadata.
    /// </summary>
    /// <remarks>
    /// Metadata is loaded by this class and is used to configure actor speaking requirements.
    /// This class is also in charge of registering any metadata variable observers in the story.
    /// </remarks>
    public abstract class InkActorMetaData {
        /// <summary>
        /// Appended to the actor name to form the include path, so actor "ALICE" is read from
        /// "ALICE_DATA".
        /// </summary>
        public const string INCLUDE_PATH_SUFFIX = "_DATA";

        /// <summary>
        /// Its public static fields, inherited ones included, are the tags parsed and observed, and
        /// each field's constant value is its key in data.
        /// </summary>
        protected abstract Type MetaTagTypes { get; }
        protected InkActor parent;

        protected Dictionary<int, object> data = new Dictionary<int, object>();

        public InkActorMetaData(InkActor parent, string name, Story story) {
            this.parent = parent;

            string includePath = string.Format("{0}{1}", name, INCLUDE_PATH_SUFFIX);
            FieldInfo[] tagTypes = MetaTagTypes.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            Dictionary<int, List<string>> actorData = Utilities.Ink.ParseMetaTags(tagTypes, includePath, story);
            ParseData(actorData);
            AddEventListeners();
            // Observers are added after ParseData because the indexer setter reads data[key], and
            // a key not yet parsed would throw.
            AddVariableObservers(tagTypes, story);
        }

        public object this[int key] {
            get { return data[key]; }
            protected set {
                // Compares object references, so the parent is notified whenever a different
                // object is stored, including a new boxed copy of an equal value.
                if (value != data[key]) {
                    data[key] = value;
                    parent.OnDataValueChanged(key);
                }
            }
        }

        protected bool CanModifyData { get { return parent.RespondToEvents; } }

        protected virtual void ParseData(Dictionary<int, List<string>> metaData) {
            // Single throws if a tag has no value or more than one.
            data[InkActorMetaTagTypes.ACTOR_NAME] = metaData[InkActorMetaTagTypes.ACTOR_NAME].Single();
            data[InkActorMetaTagTypes.AVATAR] = metaData[InkActorMetaTagTypes.AVATAR].Single();

            // Matched to a DialogueBubbleType name ignoring case; an unknown name throws.
            data[InkActorMetaTagTypes.BUBBLE_TYPE] = (DialogueBubbleType) Enum.Parse(typeof(DialogueBubbleType), metaData[InkActorMetaTagTypes.BUBBLE_TYPE].Single(), true);
            data[InkActorMetaTagTypes.BUBBLE_FILL_RATE] = float.Parse(metaData[InkActorMetaTagTypes.BUBBLE_FILL_RATE].Single(), CultureInfo.InvariantCulture);
            data[InkActorMetaTagTypes.BUBBLE_TEXT_COLOR] = ParseColor(InkActorMetaTagTypes.BUBBLE_TEXT_COLOR, metaData);
            data[InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR] = ParseColor(InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR, metaData);
        }

        /// <summary>
        /// Adds the event handlers for the events that relate to this MetaData object.
        /// </summary>
        /// <remarks>
        /// Make sure you call the parent class's AddEventListeners as well
        /// to register those events as well.
        /// </remarks>
        protected virtual void AddEventListeners() {
            IEventService eventService = GlobalState.Get<IEventService>();

            eventService.AddEventHandler<AvatarChangeEvent>(OnAvatarChange);
            eventService.AddEventHandler<TextColorChangeEvent>(OnTextColorChange);
            eventService.AddEventHandler<BubbleColorChangeEvent>(OnBubbleColorChange);
        }

        /// <summary>
        /// True only for events naming this actor, and only while the parent accepts changes.
        /// </summary>
        protected bool RespondToEvent(IActorEvent actorEvent) {
            return actorEvent.ActorName == parent.name && CanModifyData;
        }

        private void AddVariableObservers(FieldInfo[] tagTypes, Story story) {
            tagTypes.ToList().ForEach(tag => {
                // Actor "Alice" and field AVATAR give the Ink variable "ALICE_AVATAR".
                string observeKey = string.Format("{0}_{1}", parent.name, tag.Name).ToUpper();

                // Only variables the story declares get an observer; the others are skipped.
                if (story.variablesState.Contains(observeKey)) {
                    global::Ink.Runtime.Story.VariableObserver observer = (string variableName, object newValue) => {
                        // The new Ink value is stored as the story gives it, without the type
                        // conversion ParseData applies.
                        this[Convert.ToInt32(tag.GetRawConstantValue())] = newValue;
                    };

                    story.ObserveVariable(observeKey, observer);
                }
            });
        }

        /// <summary>
        /// Needs at least four numeric values, read as red, green, blue and alpha; for example [1,
        /// 0.5, 0, 1] gives orange at full alpha. Extra values are ignored and fewer than four
        /// throw.
        /// </summary>
        private Color ParseColor(int key, Dictionary<int, List<string>> metaData) {
            List<string> values = metaData[key];
            List<float> colors = values.Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToList();
            return new Color(colors[0], colors[1], colors[2], colors[3]);
        }

        private void OnAvatarChange(AvatarChangeEvent gameEvent) {
            if (RespondToEvent(gameEvent)) {
                this[InkActorMetaTagTypes.AVATAR] = gameEvent.AssetName;
            }
        }

        private void OnTextColorChange(TextColorChangeEvent gameEvent) {
            if (RespondToEvent(gameEvent)) {
                this[InkActorMetaTagTypes.BUBBLE_TEXT_COLOR] = gameEvent.Color;
            }
        }

        private void OnBubbleColorChange(BubbleColorChangeEvent gameEvent) {
            if (RespondToEvent(gameEvent)) {
                this[InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR] = gameEvent.Color;
            }
        }
    }
}
