namespace gs
{
    /// <summary>
    /// A like: one more vote for the key.
    /// </summary>
    public class LikeRatingVote : RatingVote
    {
        public LikeRatingVote(string key) : base(key, RatingVoteType.LIKE)
        {
        }
    }
}
