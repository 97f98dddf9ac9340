/*
 * Persisted queue of story rating strings under the key "ratings_queue". Add appends and allows
 * duplicates, and Remove drops the first equal entry. Both create the list when it is absent, then
 * save and notify listeners.
 */
using System.Collections.Generic;
using UnityCore.State;

namespace StoryCore.State
{
    public class Ratings : PersistableStateHandler
    {
        const string RATINGS_LIKE_LIST = "ratings_queue";

        public Ratings() : base() { }

        public List<object> ratingsQueue
        {
            get { return GetValue(RATINGS_LIKE_LIST, new List<object>()); }
        }

        public void Add(string storyRating)
        {
            ModifyCollection(storyRating, true);
        }

        public void Remove(string storyRating)
        {
            ModifyCollection(storyRating, false);
        }

        public void ModifyCollection(string storyRating, bool add)
        {
            // The list is created in state first so the change below is stored rather than made to
            // a default copy.
            if (!state.ContainsKey(RATINGS_LIKE_LIST))
            {
                state[RATINGS_LIKE_LIST] = new List<object>();
            }

            if (add)
            {
                (state[RATINGS_LIKE_LIST] as List<object>).Add(storyRating);
            }
            else
            {
                (state[RATINGS_LIKE_LIST] as List<object>).Remove(storyRating);
            }

            SaveAndNotifyListenersCallback(null);
        }
    }
}
