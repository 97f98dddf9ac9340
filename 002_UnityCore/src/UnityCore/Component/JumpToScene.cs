/*
 * Holds a public trigger key and scene name, and defines no methods.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public class JumpToScene : UnityCoreBehaviour
    {
        public KeyCode triggerKey;
        public string sceneName;
    }
}
