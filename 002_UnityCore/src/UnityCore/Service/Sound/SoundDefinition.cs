/*
 * Asset, created from the UC/Sound menu, pairing an integer sound type with a list of resource
 * strings.
 */
using UnityEngine;

namespace UnityCore.Service.Sound {
[CreateAssetMenu(menuName = "UC/Sound")]
public sealed class SoundDefinition : ScriptableObject {
    [SerializeField]
    private int type;
    [SerializeField]
    private string[] resources;

    public int Type => type;

    public string[] Resources => resources;
}
}
