/*
 * Creates a popup by instantiating the prefab of the definition registered for a type id.
 */
using UnityCore.Utilities.Factory;
using UnityEngine;

namespace UnityCore.Service.Popup
{
	public class PopupFactory : ScriptableFactory<int, PopupDefinition>
	{
		public override GameObject CreateByType(int type) {
			PopupDefinition definition = GetDefinitionByType(type);
			return GameObject.Instantiate(definition.Prefab);
		}
	}
}
