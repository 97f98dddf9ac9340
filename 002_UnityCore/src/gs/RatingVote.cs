namespace gs
{
    /// <summary>
    /// A vote cast through Rating.Vote: the key it counts towards and how it is cast.
    /// </summary>
    public abstract class RatingVote
    {
        public string Key { get; private set; }

        public RatingVoteType Type { get; private set; }

        protected RatingVote(string key, RatingVoteType type)
        {
            Key = key;
            Type = type;
        }
    }
}
