/*
 * Per-story state: a liked flag, the time of the last input, a Reads child, and ChapterData
 * children that are cached on first access and keyed by the chapter ID string. When a chapter
 * child reports a change, lastInput is set to the current Unix time in milliseconds before the
 * notification goes up to this story's listeners.
 */
using System.Collections.Generic;

using StoryCore.State;

using UnityCore.State;
using UnityCore.Utilities;

namespace StoryCore.State {
    public class StoryData : StateHandler {
        private const string LIKED = "liked";
        private const string LAST_INPUT = "lastInput";

        private Dictionary<long, ChapterData> chapterDataMap = new Dictionary<long, ChapterData>();

        public StoryData() {

        }

        public bool liked {
            get {
                return GetValue<bool>(LIKED, false);
            }

            set {
                SetValue<bool>(LIKED, value);
            }
        }

        public long lastInput {
            get {
                return GetValue<long>(LAST_INPUT, 0);
            }

            set {
                SetValue<long>(LAST_INPUT, value);
            }
        }

        public Reads reads {
            get;

            private set;
        }

        public ChapterData this[long chapterID] {
            get {
                if (!chapterDataMap.ContainsKey(chapterID)) {
                    // Children are given NotifyListenersCallback, which is overridden below to
                    // stamp lastInput.
                    chapterDataMap[chapterID] = BuildStateHandlerWithKeyAndCallback<ChapterData> (chapterID.ToString(), state, NotifyListenersCallback);
                }

                return chapterDataMap [chapterID];
            }
        }

        public override void Setup(IDictionary<string, object> topLevelState) {
            base.Setup (topLevelState);
            // reads is only assigned here, after base.Setup has bound state, so calling
            // IncrementReadCount before Setup dereferences a null reads.
            reads = BuildStateHandler<Reads> (state);
        }

        public void IncrementReadCount(long chapterID) {
            reads.IncrementReadCount (Key, chapterID);
        }

        /// <summary>
        /// Unlike Stories.Delete, this removal does not notify listeners.
        /// </summary>
        public void Delete(long chapterID) {
            chapterDataMap.Remove(chapterID);
            state.Remove(chapterID.ToString());
        }

        protected override void NotifyListenersCallback(UnityCore.Model.Observable target) {
            // Only chapter changes count as input. A change from any other child passes up without
            // touching lastInput.
            if (target is ChapterData) {
                lastInput = DateTime.GetUnixTimeInMilliseconds();
            }
            base.NotifyListenersCallback (target);
        }
    }
}
