using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityCore.Utilities {
	public static class Reflection {
		public static IEnumerable<Type> GetConcreteTypes<T>() {
			return GetDerivedTypes<T>((type) => {
				return !(type.IsAbstract || type.IsInterface);
			});
		}

		public static IEnumerable<Type> GetDerivedInterfaces<T>() {
			return GetDerivedTypes<T>((type) => {
				return type.IsInterface;
			});
		}

		/// <summary>
		/// Scans every loaded assembly each time the result is enumerated; excludes T itself but
		/// keeps descendants at any depth that pass predicate.
		/// </summary>
		public static IEnumerable<Type> GetDerivedTypes<T>(Func<Type, Boolean> predicate) {
			var baseType = typeof(T);
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany((assembly) => {
				return assembly.GetTypes();
			}).Where((type) => {
				return baseType.IsAssignableFrom(type);
			}).Where((type) => {
				return type != baseType;
			}).Where(predicate);
		}

		/// <summary>
		/// Returns the name of the first public static field of T, of type U, whose value equals
		/// item, or null when none does; properties are not searched.
		/// </summary>
		public static String GetStaticFieldName<T, U>(U item) {
			var fields = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public);
			var field = fields.FirstOrDefault((f) => {
				var fieldValue = f.GetValue(null);
				return fieldValue is U && EqualityComparer<U>.Default.Equals((U)fieldValue, item);
			});

			return field == null ? null : field.Name;
		}
	}
}
