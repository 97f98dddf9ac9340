/*
 * GetValues lists an enum's values as typed items, and GetDescription returns a value's
 * Description attribute text, falling back to its ToString name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace UnityCore.Utilities.Extensions {
	public static class EnumExtensions {
		public static IEnumerable<T> GetValues<T>() {
			return Enum.GetValues(typeof(T)).Cast<T>();
		}

		public static String GetDescription(this Enum value) {
			// Finds the enum member field by its name so the attributes placed on it can be read.
			var field = value.GetType().GetField(value.ToString());
			var attribute = System.Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute != null ? (attribute as DescriptionAttribute).Description : value.ToString();
		}
	}
}
