using System;
using System.Collections.Generic;

namespace UnityCore.Utilities.Factory {
	/// <summary>
	/// Builds products by key: each concrete TProduct class carrying a TAttribute is registered
	/// under the key GetKeyFromAttribute reads from it. The classes need a public parameterless
	/// constructor.
	/// </summary>
	public abstract class AttributeDrivenFactory<TProduct, TAttribute, TKey> where TAttribute : System.Attribute {
		private Dictionary<TKey, Type> productTypes;

		protected AttributeDrivenFactory() {
		}

		/// <summary>
		/// A new instance each call; the default of TProduct (null) when no class has the key.
		/// </summary>
		public TProduct Create(TKey key) {
			if (productTypes == null) {
				productTypes = new Dictionary<TKey, Type>();
				foreach (Type type in Reflection.GetConcreteTypes<TProduct>()) {
					TAttribute attribute = Attribute.GetCustom<TAttribute>(type);
					if (attribute != null) {
						productTypes[GetKeyFromAttribute(attribute)] = type;
					}
				}
			}

			Type productType;
			if (!productTypes.TryGetValue(key, out productType)) {
				return default(TProduct);
			}
			return (TProduct)Activator.CreateInstance(productType);
		}

		protected abstract TKey GetKeyFromAttribute(TAttribute attribute);
	}
}
