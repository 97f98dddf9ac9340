/*
 * A shared registry that maps each integer usage index to one Transform. Registering an index that
 * is already taken throws ArgumentException. Unregistering removes the entry only when it holds
 * the given transform, so a stale owner cannot clear another's slot. Lookups return null for
 * unknown indexes.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Service.Transform
{
    public class TransformRegistry : ITransformService, ISharedService
    {
        private readonly Dictionary<int, UnityEngine.Transform> elements = new Dictionary<int, UnityEngine.Transform>();

        public void Initialize()
        {
        }

        public void Register(UnityEngine.Transform transform, int usageIndex)
        {
            if (elements.ContainsKey(usageIndex))
            {
                throw new ArgumentException(string.Format("TransformUsage type {0} already registered.", usageIndex));
            }

            elements[usageIndex] = transform;
        }

        public void Unregister(UnityEngine.Transform transform, int usageIndex)
        {
            if (elements.TryGetValue(usageIndex, out UnityEngine.Transform registeredTransform) &&
                registeredTransform == transform)
            {
                elements.Remove(usageIndex);
            }
        }

        public UnityEngine.Transform Get(int usageIndex)
        {
            elements.TryGetValue(usageIndex, out UnityEngine.Transform transform);
            return transform;
        }

        /// <summary>
        /// Returns null when the index is unknown or the stored transform is not a T; for example,
        /// a plain Transform requested as a RectTransform gives null.
        /// </summary>
        public T Get<T>(int usageIndex) where T : UnityEngine.Transform
        {
            return Get(usageIndex) as T;
        }
    }
}
