// Stand-in for UnityEngine's 3D physics (Collider, Physics): there is no physics world; colliders keep the values set on them.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            StandIn.Engine.Resetting += () => gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
