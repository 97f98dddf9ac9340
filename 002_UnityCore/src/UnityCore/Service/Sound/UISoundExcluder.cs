/*
 * A marker component: a Button or Toggle that carries it gets no click sound from UISoundEnabler.
 */
namespace UnityCore.Service.Sound
{
    public sealed class UISoundExcluder : UnityCoreBehaviour
    {
    }
}
