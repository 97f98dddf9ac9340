/*
 * User state backed by GS.Api.State. Initialize and Reinitialize both call Setup on it, which
 * builds the sessions, settings and tutorials child handlers. Each SetValue stores the value,
 * calls Update (which calls GS.Api.Update) and then notifies listeners.
 */
using System.Collections.Generic;
using UnityCore.Model;
using gs;

namespace UnityCore.State {
	public class BaseUser : StateHandler {

		private const string HAS_PAID = "hasPaid";
		private const string SUBSCRIBED = "subscribed";
		private const string HAS_CONNECTED_FB = "hasConnectedFacebook";

		public BaseUser() {}

		/*
		 * A lot of things depend on this, it must return 0 until this is set.
		 * DO NOT CHANGE THE DEFAULT!
		 */
		public long hasPaid {
			get { return GetValue<long>(HAS_PAID, 0); }
			// Only the first non-zero payment time is stored, because writes happen only while the
			// current value is 0. The purchasedAt identifier is sent on every assignment, whether
			// or not the stored value changed.
			set { if (hasPaid == 0) SetValue<long> (HAS_PAID, value); GS.Api.SetIdentifier ("purchasedAt", value.ToString ()); }
		}

		public bool subscribed {
			get { return GetValue<bool>(SUBSCRIBED, false); }
			set { SetValue<bool>(SUBSCRIBED, value); }
		}

		public bool hasConnectedFacebook {
			get { return GetValue<bool>(HAS_CONNECTED_FB, false); }
			set { SetValue<bool>(HAS_CONNECTED_FB, value); }
		}

		public BaseSessions sessions { get; private set; }
		public BaseSettings settings { get; private set; }
		public BaseTutorials tutorials { get; private set; }

		public void Initialize()
		{
			Reinitialize ();
		}

		public override void Setup(IDictionary<string, object> topLevelState)
		{
			base.Setup (topLevelState);
			sessions = BuildStateHandler<BaseSessions>();
			settings = BuildStateHandler<BaseSettings>();
			tutorials = BuildStateHandler<BaseTutorials> ();
		}

		public void Reinitialize()
		{
			Setup (GS.Api.State);
		}

		protected override void SetValue<T>(string key, object value)
		{
			// This unboxing cast throws InvalidCastException if value's runtime type is not T, for
			// example a boxed int where T is long.
			state[key] = (T) value;
			Update ();
			NotifyListeners ();
		}

		/// <summary>
		/// The same update-then-notify step as SetValue, in callback form for observed child
		/// handlers.
		/// </summary>
		protected virtual void UpdateAndNotifyListenersCallback(Observable target)
		{
			Update ();
			NotifyListeners ();
		}

		protected virtual void Update()
		{
			GS.Api.Update ();
		}
	}
}
