using System;
using System.Collections.Generic;
using gs.data;

namespace gs.rating
{
    /// <summary>
    /// Votes counted by the server.
    /// </summary>
    public class GSRating : Rating
    {
        private readonly GSClient client;

        public GSRating(GSClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// Exactly one callback runs when the server answers, so both must be non-null.
        /// </summary>
        public void Vote(RatingVote vote, Action successCallback, Action<string> failureCallback)
        {
            // The vote type is sent as its enum name.
            client.Send("vote", Data.Obj("key", vote.Key, "type", vote.Type.ToString()), response =>
            {
                object error;
                if (response.TryGetValue("error", out error))
                {
                    failureCallback((string)error);
                }
                else
                {
                    successCallback();
                }
            });
        }

        public void GetVotes(List<string> storyIds, Action<List<object>> successCallback, Action<string> failureCallback)
        {
            // Not supported; always throws.
            throw new NotSupportedException();
        }
    }
}
