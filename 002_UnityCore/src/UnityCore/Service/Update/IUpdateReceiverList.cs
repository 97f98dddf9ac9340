/*
 * List of receivers with Add and Remove, contravariant in T.
 */
namespace UnityCore.Service.Update
{
    public interface IUpdateReceiverList<in T>
    {
        void Add(T target);
        void Remove(T target);
    }
}
