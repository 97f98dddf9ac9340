using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCore.Service.Update {
	/// <summary>
	/// Fans Unity's per-frame callbacks out to plain C# receivers. Every scene load drops all of
	/// them.
	/// </summary>
	public class UpdateDispatcher :
		IUpdateService, ISharedService {

		private UpdateDispatcherProxy proxy;
		private readonly ReceiverList<IUpdateReceiver> updates = new ReceiverList<IUpdateReceiver>();
		private readonly ReceiverList<ILateUpdateReceiver> lateUpdates = new ReceiverList<ILateUpdateReceiver>();
		private readonly ReceiverList<IFixedUpdateReceiver> fixedUpdates = new ReceiverList<IFixedUpdateReceiver>();

		public UpdateDispatcher() {
		}

		public IUpdateReceiverList<IUpdateReceiver> Updates {
			get { return updates; }
		}

		public IUpdateReceiverList<ILateUpdateReceiver> LateUpdates {
			get { return lateUpdates; }
		}

		public IUpdateReceiverList<IFixedUpdateReceiver> FixedUpdates {
			get { return fixedUpdates; }
		}

		/// <summary>
		/// Call once. Each call adds another proxy component and another sceneLoaded handler, so
		/// receivers would run more than once per frame.
		/// </summary>
		public void Initialize()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
			proxy = GlobalState.Instance.Proxy.gameObject.AddComponent<UpdateDispatcherProxy>();
			proxy.OnUpdate += Update;
			proxy.OnLateUpdate += LateUpdate;
			proxy.OnFixedUpdate += FixedUpdate;
		}

		private void Update()
		{
			List<IUpdateReceiver> receivers = updates.Receivers;
			// Walking backwards lets a receiver remove itself during its callback without skipping
			// the next one. Receivers added during the loop are appended past i and first run next
			// frame. The most recently added receiver runs first. The index is kept inside the list
			// when a callback removes receivers not yet called as well.
			for (int i = receivers.Count - 1; i >= 0; i = Mathf.Min(i, receivers.Count) - 1) {
				receivers [i].OnUpdate ();
			}
		}

		private void LateUpdate()
		{
			List<ILateUpdateReceiver> receivers = lateUpdates.Receivers;
			for (int i = receivers.Count - 1; i >= 0; i = Mathf.Min(i, receivers.Count) - 1) {
				receivers [i].OnLateUpdate ();
			}
		}

		private void FixedUpdate()
		{
			List<IFixedUpdateReceiver> receivers = fixedUpdates.Receivers;
			for (int i = receivers.Count - 1; i >= 0; i = Mathf.Min(i, receivers.Count) - 1) {
				receivers [i].OnFixedUpdate ();
			}
		}

		/// <summary>
		/// Clears on every load, additive loads included. Receivers that outlive a scene must
		/// register again.
		/// </summary>
		private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			updates.Receivers.Clear ();
			lateUpdates.Receivers.Clear ();
			fixedUpdates.Receivers.Clear ();
		}
	}
}
