// Stand-in for Triangle.NET's TrianglePool: the type its Configuration names; the ear-clipping mesher pools nothing.
namespace TriangleNet
{
    public class TrianglePool
    {
    }
}
