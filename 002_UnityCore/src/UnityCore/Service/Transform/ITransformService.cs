/*
 * Registry of Unity Transforms by integer usage index; the generic Get returns a Transform subtype
 * such as RectTransform.
 */
using UnityEngine;

namespace UnityCore.Service.Transform
{
	public interface ITransformService : ISharedService
    {
		void Register(UnityEngine.Transform transform, int usageIndex);

		void Unregister (UnityEngine.Transform transform, int usageIndex);

        UnityEngine.Transform Get(int usageIndex);
        T Get<T>(int usageIndex) where T : UnityEngine.Transform;
    }
}
