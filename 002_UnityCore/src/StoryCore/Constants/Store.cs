/*
 * String constants for currency names, a store deal tag and the subscription label.
 */
namespace StoryCore.Constants
{
	/** STORE
	 *  ---------------------------------------------------
	 *  Defines constant strings of currency types
	 */

	public class Store
	{
		public class Currencies
		{
			public const string GEMS      = "Gems";
			public const string TICKETS   = "Tickets";
		}

		public class Tags
		{
			public const string BEST_DEAL  = "Best Deal";
		}

		/// <summary>
		/// Sits directly on Store, beside the currency and tag groups.
		/// </summary>
		public const string SUBSCRIPTION = "Subscription";


	}
}
