/*
 * Hands out products, and out T lets it stand in for creators of base types.
 */
namespace DalteLix.Factory
{
    public interface ICreator<out T>
    {
        T GetProduct();
    }
}
