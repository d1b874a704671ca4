// Stand-in for UnityEngine's Physics2D queries and their result types: there is no physics world, so every query finds nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }


        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        public int contactCount => contacts.Length;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;

        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }
    }

    public static class Physics2D
    {
        static readonly List<(Collider2D, Collider2D)> s_Ignored = new List<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            StandIn.Engine.Resetting += () =>
            {
                s_Ignored.Clear();
                gravity = new Vector2(0f, -9.81f);
            };
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5) => default;

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;

        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;

        public static void SyncTransforms()
        {
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            s_Ignored.RemoveAll(p => (p.Item1 == collider1 && p.Item2 == collider2) || (p.Item1 == collider2 && p.Item2 == collider1));
            if (ignore)
                s_Ignored.Add((collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return s_Ignored.Exists(p => (p.Item1 == collider1 && p.Item2 == collider2) || (p.Item1 == collider2 && p.Item2 == collider1));
        }
    }
}
