/*
 * Points that can trigger a tutorial; only SagaMap is defined.
 */
namespace UnityCore.Service.Tutorial
{
    public enum TutorialTrigger
    {
        SagaMap
    }
}
