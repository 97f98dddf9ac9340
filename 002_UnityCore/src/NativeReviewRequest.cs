public class NativeReviewRequest
{
    public  NativeReviewRequest ()
    {
    }


    /// <summary>
    /// Empty body: calling this shows no prompt and has no effect.
    /// </summary>
    public static void RequestReview() {}
}
