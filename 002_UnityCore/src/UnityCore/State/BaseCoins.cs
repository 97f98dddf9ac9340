/*
 * Coin balance state stored under the key "coins".
 */
using System;

namespace UnityCore.State {
	public class BaseCoins :
		StateHandler, IQuantityStateHandler {

		private const string QUANTITY = "quantity";

		public BaseCoins() {
		}

		public override string Key {
			get { return "coins"; }
		}

		/// <summary>
		/// Subclasses override this to change the starting balance.
		/// </summary>
		public virtual long InitialCoins {
			get { return 100; }
		}

		public long quantity {
			get { return GetValue<long>(QUANTITY, InitialCoins); }
			// Negative values are clamped, so setting -5 stores 0.
			set { SetValue<long>(QUANTITY, System.Math.Max(value, 0)); }
		}
	}
}
