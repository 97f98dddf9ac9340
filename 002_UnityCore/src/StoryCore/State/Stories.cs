/*
 * Builds one StoryData child per story ID on first access and caches it. Each child is stored in
 * this handler's state under the ID's decimal string and is wired so that its changes notify this
 * handler's listeners. HasData checks the underlying state rather than the cache, so asking about
 * an unknown story creates nothing.
 */
using System.Collections.Generic;
using System.Linq;

using UnityCore.State;

namespace StoryCore.State {
    public class Stories : StateHandler {
        private Dictionary<long, StoryData> storyDataMap = new Dictionary<long, StoryData>();

        public Stories() {

        }

        public override string Key {
            get {
                return "stories";
            }
        }

        public StoryData this[long storyID] {
            get {
                if (!storyDataMap.ContainsKey(storyID)) {
                    // The key is storyID.ToString(), so 42 becomes "42". HasData and Delete use
                    // the same string.
                    storyDataMap[storyID] = BuildStateHandlerWithKeyAndCallback<StoryData> (storyID.ToString(), state, NotifyListenersCallback);
                }

                return storyDataMap [storyID];
            }
        }

        public bool HasData(long storyID, out StoryData data) {
            bool hasData = state.ContainsKey(storyID.ToString());
            data = hasData ? this[storyID] : null;

            return hasData;
        }

        public void Delete(long storyID) {
            storyDataMap.Remove(storyID);
            state.Remove(storyID.ToString());
            NotifyListeners();
        }

        public void DeleteAll() {
            // The keys are copied with ToList because Delete removes entries from the dictionary
            // being walked.
            foreach (long storyID in storyDataMap.Keys.ToList()) {
                Delete(storyID);
            }
        }
    }
}
