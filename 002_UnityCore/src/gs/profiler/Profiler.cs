namespace gs.profiler
{
    /// <summary>
    /// Profiler given by the system adapter and services; the game uses none of its members.
    /// </summary>
    public interface Profiler
    {
    }
}
