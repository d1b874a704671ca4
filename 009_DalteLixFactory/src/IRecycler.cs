/*
 * Takes products back, and in T lets it accept derived types.
 */
namespace DalteLix.Factory
{
    public interface IRecycler<in T>
    {
        void Recycle(T product);
    }
}
