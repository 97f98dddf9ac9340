/*
 * Per-user read counts keyed by chapter ID. IncrementReadCount bumps the local count, casts a
 * like-rating vote whose name is built from the story and chapter (story "abc", chapter 2 gives
 * "abc_CH2_READ_COUNT"), and notifies listeners. Vote results are ignored.
 */
using UnityCore.State;

namespace StoryCore.State
{
    public class Reads : StateHandler
    {
        const string READ_COUNT_SUFFIX = "_READ_COUNT";

        public Reads() : base() { }

        public override string Key
        {
            get { return "reads"; }
        }

        public long this[long id]
        {
            // A chapter with no stored count reads as 0.
            get { return GetValue(id.ToString(), (long)0); }
        }

        public void IncrementReadCount(string storyID, long chapterID)
        {
            var voteName = string.Format("{0}_CH{1}{2}", storyID, chapterID, READ_COUNT_SUFFIX);
            var vote = new gs.LikeRatingVote(voteName);

            SetValue<long>(chapterID.ToString(), this[chapterID] + 1);
            // If this fails, then the user will not have been counted 
            // towards the story. No need to try again
            gs.GS.Api.Rating.Vote(vote, OnVoteSuccess, OnVoteFailed);
            NotifyListeners();
        }

        void OnVoteSuccess()
        {

        }

        void OnVoteFailed(string error)
        {

        }
    }
}
