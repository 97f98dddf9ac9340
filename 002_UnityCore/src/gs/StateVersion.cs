/*
 * State format versions: Undefined is -1, followed by v1 and v2.
 */
namespace gs
{
    public enum StateVersion
    {
        Undefined = -1,
        v1 = 1,
        v2 = 2
    }
}
