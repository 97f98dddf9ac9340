/*
 * Base for a stage scene built from Ink meta tags. Initialize parses the scene's tags into Data,
 * using sceneName as the include path. It then has the subclass create actors first and
 * backgrounds after. StageManager reads Data to find nested scenes.
 */
using Ink.Runtime;
using StoryCore.Component.Ink;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Utilities;
using System;
using System.Collections.Generic;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Scene;
using UnityEngine;

namespace StoryCore.Component.Ink {
    public abstract class InkScene : UnityCoreBehaviour {
        protected abstract Type MetaTagTypes { get; }

        protected Dictionary<string, GameObject> backgrounds = new Dictionary<string, GameObject>();

        public Dictionary<int, List<string>> Data { get; private set; }

        public virtual void Initialize(string sceneName, Story story, DialogueHandler dialogueHandler) {
            Data = Utilities.Ink.ParseMetaTags(MetaTagTypes, sceneName, story);

            PopulateActors(story, dialogueHandler);
            PopulateBackgrounds();
        }

        public abstract void ChangeActiveBackground(string name);
        protected abstract void PopulateActors(Story story, DialogueHandler dialogueHandler);
        protected abstract void PopulateBackgrounds();
    }
}
