/*
 * Destroys its GameObject in Awake in non-development builds; the editor counts as a debug build.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public class DestroyIfNotDebug : UnityCoreBehaviour
    {
        private void Awake()
        {
            if (!Debug.isDebugBuild)
            {
                Destroy(gameObject);
            }
        }
    }
}
