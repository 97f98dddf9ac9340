using System.Collections.Generic;
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.Utilities.Factory {
	/// <summary>
	/// An asset holding one definition per type; subclasses say how a type is built from its
	/// definition.
	/// </summary>
	public abstract class ScriptableFactory<TKey, TDefinition> : ScriptableObject where TDefinition : IGameObjectDefinition<TKey> {
		[SerializeField]
		private List<TDefinition> definitions = new List<TDefinition>();

		/// <summary>
		/// The first definition of that type, or null when there is none.
		/// </summary>
		public TDefinition GetDefinitionByType(TKey type) {
			return definitions.Find(definition => EqualityComparer<TKey>.Default.Equals(definition.Type, type));
		}

		public abstract GameObject CreateByType(TKey type);
	}
}
