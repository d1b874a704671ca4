// Stand-in for UnityEngine's Physics2D queries and their result types: ray and box casts test the enabled colliders of the loaded scenes by their shapes (UnityEngine.StandIn.PhysicsWorld).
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

    /// <summary>
    /// Only the trigger flag and the layer mask take part in filtering here; Unity's filter also
    /// limits by depth and normal angle.
    /// </summary>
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

        // Legacy queries hit triggers and start inside colliders, as Unity's defaults (queriesHitTriggers, queriesStartInColliders).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            RaycastHit2D[] results = new RaycastHit2D[1];
            return Cast(direction, layerMask, true, results, (Collider2D c, Vector2 d, out RaycastHit2D hit) => StandIn.PhysicsWorld.Raycast(c, origin, d, distance, out hit)) > 0 ? results[0] : default;
        }

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return Cast(direction, contactFilter.useLayerMask ? contactFilter.layerMask.value : -1, contactFilter.useTriggers, results, (Collider2D c, Vector2 d, out RaycastHit2D hit) => StandIn.PhysicsWorld.Raycast(c, origin, d, distance, out hit));
        }

        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return Cast(direction, contactFilter.useLayerMask ? contactFilter.layerMask.value : -1, contactFilter.useTriggers, results, (Collider2D c, Vector2 d, out RaycastHit2D hit) => StandIn.PhysicsWorld.BoxCast(c, origin, size, angle, d, distance, out hit));
        }

        delegate bool ShapeCast(Collider2D collider, Vector2 direction, out RaycastHit2D hit);

        static int Cast(Vector2 direction, int layerMask, bool useTriggers, RaycastHit2D[] results, ShapeCast cast)
        {
            if (direction.sqrMagnitude == 0f)
                return 0;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in StandIn.PhysicsWorld.Colliders())
            {
                if (StandIn.PhysicsWorld.Passes(collider, layerMask, useTriggers) && cast(collider, direction.normalized, out RaycastHit2D hit))
                    hits.Add(hit);
            }
            return StandIn.PhysicsWorld.Collect(hits, results);
        }

        /// <summary>
        /// Empty in this stub, while Unity's pushes pending Transform changes to the physics
        /// engine.
        /// </summary>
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
