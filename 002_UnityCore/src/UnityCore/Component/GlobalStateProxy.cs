/*
 * A sealed component that adds nothing of its own to UnityCoreBehaviour.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public sealed class GlobalStateProxy : UnityCoreBehaviour
    {
    }
}
