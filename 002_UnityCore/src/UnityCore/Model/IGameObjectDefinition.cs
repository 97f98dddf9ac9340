/*
 * Pairs a definition type value with its prefab; the type parameter is covariant (out).
 */
using UnityEngine;

namespace UnityCore.Model
{
    public interface IGameObjectDefinition<out DefinitionEnumType>
    {
        DefinitionEnumType Type { get; }
        GameObject Prefab { get; }
    }
}
