/*
 * Pools plain objects keyed by their runtime type. Typed Get and Allocate overloads turn a type
 * argument into the key. The default allocator builds items with Activator.CreateInstance, which
 * needs a public parameterless constructor.
 */
using System;

namespace UnityCore.Utilities.Pool {
	public sealed class ObjectPool<T> : BaseObjectPool<Type, T> {
		public Int32 Count<DerivedType>() where DerivedType : T {
			return this.Count(typeof(DerivedType));
		}

		public void Allocate<DerivedType>(Int32 count) where DerivedType : T {
			Allocate(typeof(DerivedType), count);
		}

		public void Allocate<DerivedType>(Int32 count, Allocator allocator) where DerivedType : T {
			Allocate(typeof(DerivedType), count, allocator);
		}

		public T Get() {
			return this.Get(typeof(T));
		}

		public U Get<U>() where U : T {
			return this.Get<U>(typeof(U));
		}

		public DerivedType Get<DerivedType>(Type key) where DerivedType : T {
			return this.Get(key, new Func<Type, DerivedType>(this.DefaultAllocator<DerivedType>));
		}

		public DerivedType Get<DerivedType>(Type key, Func<Type, DerivedType> allocator) where DerivedType : T {
			// Wraps the typed allocator as the base Allocator; the cast below fails if the queue
			// under key holds an item that is not a DerivedType.
			var baseAllocator = new Allocator((k) => {
				return allocator(k);
			});

			return (DerivedType)base.Get(key, baseAllocator);
		}

		public override T DefaultAllocator(Type key) {
			return (T)Activator.CreateInstance(key);
		}

		public DerivedType DefaultAllocator<DerivedType>(Type key) {
			return (DerivedType)Activator.CreateInstance(key);
		}

		public override void Release(T item) {
			// Keys by concrete type, so a derived instance returns to its own type's queue even if
			// it was obtained under typeof(T).
			this.ReturnToPool(item.GetType(), item);
		}
	}
}
