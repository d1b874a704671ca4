/*
 * Pools plain classes, building each new product with its parameterless constructor.
 */
namespace DalteLix.Factory
{
    public class ObjectFactory<T> : Factory<T> where T : class, IProduct, new()
    {
        protected override T CreateProduct()
        {
            return new T();
        }
    }
}
