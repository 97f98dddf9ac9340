/*
 * An asset holding a serialized list of items, exposed through Items as an enumerable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Utilities {
	public class ScriptableList<ItemType> : ScriptableObject {
		[SerializeField]
		protected List<ItemType> items;

		public IEnumerable<ItemType> Items {
			get {
				return items;
			}
		}
	}
}
