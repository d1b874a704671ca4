// Stand-in for UnityEngine.U2D's SpriteShape components and UnityEngine.U2D.Animation's sprite skinning: no mesh is built; they keep the values set on them.
namespace UnityEngine.U2D
{
    public class SpriteShapeRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class SpriteShapeController : MonoBehaviour
    {
        public SpriteShapeRenderer spriteShapeRenderer => GetComponent<SpriteShapeRenderer>();
        public PolygonCollider2D polygonCollider => GetComponent<PolygonCollider2D>();
        public EdgeCollider2D edgeCollider => GetComponent<EdgeCollider2D>();
    }
}

namespace UnityEngine.U2D.Animation
{
    public class SpriteSkin : MonoBehaviour
    {
    }

    public class SpriteResolver : MonoBehaviour
    {
    }
}
