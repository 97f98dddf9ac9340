/*
 * Reads attributes declared on a type itself, ignoring inherited ones. System.Attribute is written
 * out in full because inside this class the bare name Attribute means this class.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Utilities {
	public static class Attribute {
		public static Boolean Has<T>(Type type) where T : System.Attribute {
			return GetCustom<T>(type) != null;
		}

		public static T GetCustom<T>(Type type) where T : System.Attribute {
			var attributes = type.GetCustomAttributes(typeof(T), false);
			// If several matches exist, only the first returned is used.
			return attributes.Length > 0 ? (T)attributes[0] : null;
		}

		public static IEnumerable<T> GetAllCustom<T>(Type type) where T : System.Attribute {
			var attributes = type.GetCustomAttributes(typeof(T), false);
			foreach (var attribute in attributes) {
				yield return (T)attribute;
			}
		}
	}
}
