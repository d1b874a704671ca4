// Stand-in for UnityEngine's Rigidbody2D, TargetJoint2D and PhysicsMaterial2D: bodies keep the values set on them, forces change the velocity, the stand-in's physics step (UnityEngine.StandIn.PhysicsWorld) moves them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float linearDamping { get; set; }
        public Vector2 linearVelocity { get; set; }
        public float angularVelocity { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Vector2 velocity
        {
            get => linearVelocity;
            set => linearVelocity = value;
        }

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f)
                return;
            // Here a Force changes the velocity at once by force / mass times fixedDeltaTime,
            // whereas Unity holds added forces until the next physics step applies them.
            linearVelocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        public bool IsTouchingLayers(int layerMask = -1) => StandIn.PhysicsWorld.IsTouching(this, layerMask);

        private List<Collider2D> attachedColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
            {
                if (collider.isActiveAndEnabled && collider.attachedRigidbody == this)
                    list.Add(collider);
            }
            return list;
        }

        public int attachedColliderCount => attachedColliders().Count;

        public int GetAttachedColliders(Collider2D[] results)
        {
            List<Collider2D> list = attachedColliders();
            int count = Mathf.Min(list.Count, results.Length);
            list.CopyTo(0, results, 0, count);
            return count;
        }
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Joint2D : Behaviour
    {
    }

    public class TargetJoint2D : Joint2D
    {
        public bool autoConfigureTarget { get; set; } = true;
        public Vector2 anchor { get; set; }
        public Vector2 target { get; set; }
    }
}
