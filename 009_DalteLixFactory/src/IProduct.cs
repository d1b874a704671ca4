/*
 * Factory calls Initialize when handing a product out and Recycle when it returns.
 */
namespace DalteLix.Factory
{
    public interface IProduct
    {
        void Initialize();
        void Recycle();
    }
}
