/*
 * Groups the coins and hearts handlers under one persistable handler. Setup must run before coins
 * or hearts are read, because it builds both over this handler's state. The BuildStateHandler
 * override makes their changes go through SaveAndNotifyListenersCallback.
 */
using System.Collections.Generic;
using UnityCore.Model;

namespace UnityCore.State {
	public class BasePurchasables : PersistableStateHandler {

		public BasePurchasables() {
		}

		public BaseCoins coins { get; private set; }
		public BaseHearts hearts { get; private set; }

		public override void Setup(IDictionary<string, object> topLevelState)
		{
			base.Setup (topLevelState);
			coins = BuildStateHandler<BaseCoins> (state);
			hearts = BuildStateHandler<BaseHearts> (state);
		}

		protected override T BuildStateHandler<T>(IDictionary<string, object> topLevelState)
		{
			return BuildStateHandlerWithCallback<T> (topLevelState, SaveAndNotifyListenersCallback);
		}
	}
}
