// Stand-in for the Unity engine: UnityEngine.Assertions. The game only names the namespace in usings.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
