namespace UnityCore.Utilities.Mutation
{
    /// <summary>
    /// Call order for each run is Prepare once, then Mutate each frame with the elapsed and total
    /// time, then Complete.
    /// </summary>
    public interface IMutateOverTime
    {
		/**
		 * Method that is called on the first mutate call before update or overtime.
		 */
        void Prepare();

		/**
		 * Method that is called on every window update frame.
		 */
        void Mutate(float elapsedTime, float duration);

		/**
		 * Method that is called after the mutation has completed.
		 */
        void Complete();
    }
}
