/*
 * Keeps an ordered list of receivers without duplicates, using the list's equality check, so
 * adding the same target twice keeps one entry.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Service.Update {

	public sealed class ReceiverList<T> :
		IUpdateReceiverList<T> {

		public List<T> Receivers { get; private set; }

		public ReceiverList()
		{
			Receivers = new List<T> ();
		}

		public void Add(T target)
		{
			if (!Receivers.Contains(target)) {
				Receivers.Add (target);
			}
		}

		public void Remove(T target)
		{
			Receivers.Remove (target);
		}
	}
}
