namespace UnityCore.State {
	/// <summary>
	/// A balance like coins, stored under "hearts".
	/// </summary>
	public class BaseHearts : BaseCoins {

		public BaseHearts() {
		}

		public override string Key {
			get { return "hearts"; }
		}
	}
}
