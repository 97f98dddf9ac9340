/*
 * In Awake, destroys its GameObject when Application.platform is not in the serialized
 * supportedPlatforms list, so an empty list removes it everywhere.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Component
{
    public class DestroyIfUnsupportedPlatform : UnityCoreBehaviour
    {
        [SerializeField] private List<RuntimePlatform> supportedPlatforms;

        private void Awake()
        {
            if (!supportedPlatforms.Contains(Application.platform))
            {
                Destroy(gameObject);
            }
        }
    }
}
