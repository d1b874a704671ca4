/*
 * Detects ground and ceiling by casting three parallel rays from the left, centre and right of the
 * collider whose name contains "body". Init builds the ray offsets once. On each fixed step where
 * the rigidbody is not kinematic, updateFixedKappa recasts the ground rays and updates the
 * grounded flag. It then clears the ceiling result, so GetCeilingDistance recasts on demand.
 * GroundDetected, GetGroundNormal and the normal-based and type queries read the hits stored by
 * that step instead of casting again.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaCollisionInfo : KappaInfoProvider
{
    [SerializeField] private Rigidbody2D rigidBody2D;
    [SerializeField] private DataDetection masks;
    /// <summary>
    /// This field is filled on the first GetAttachedColliders call and never refreshed.
    /// CollisionIgnoredWith reads it directly and depends on Init having filled it through
    /// GetBodyCollider.
    /// </summary>
    private Collider2D[] colliders;

    private Collider2D bodyCollider;
    
    private RaycastParameters groundRaycastParameters;
    private RaycastParameters altGroundRaycastParameters;
    private RaycastParameters ceilingRaycastParameters;
    private List<Collider2D> tmpGroundColliders;

    /// <summary>
    /// Maps a whole-degree angle to its cosine, so IsSteeperThan computes each cosine only once.
    /// </summary>
    private Dictionary<int, float> cachedCosines;

    private bool grounded = false;
    private const int MAX_OVERLAPPING_COLLIDERS = 5;
    /// <summary>
    /// Ground rays start this far above the collider's bottom edge and run 1.5 times this length,
    /// so with 0.5 they reach 0.25 below the bottom.
    /// </summary>
    private const float GROUND_RAYCAST_ORIGIN_OFFSET = .5f;

    private const string col_body_name = "body";

    /// <summary>
    /// Counts fixed steps in which ground was found while rising and not yet grounded. It resets
    /// only when grounded turns false, so the count carries over across steps without hits.
    /// </summary>
    private int groundedSince;
    
    public bool IsPhysicActive => rigidBody2D.bodyType != RigidbodyType2D.Kinematic;

    protected override void validateSource(bool force = false)
    {
        base.validateSource(force);
    }

    /// <summary>
    /// Init must run before any query, because every RaycastParameters and the cosine cache are
    /// created here. The origin offsets come from the body collider's bounds at this moment and are
    /// never recomputed.
    /// </summary>
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        groundRaycastParameters = new RaycastParameters(MAX_OVERLAPPING_COLLIDERS);
        altGroundRaycastParameters = new RaycastParameters(MAX_OVERLAPPING_COLLIDERS);
        ceilingRaycastParameters = new RaycastParameters(1);
        tmpGroundColliders = new List<Collider2D>(MAX_OVERLAPPING_COLLIDERS - 2);
        cachedCosines = new();

        groundRaycastParameters.originPoints = new Vector2[3];
        InitRaycastOriginPoints(groundRaycastParameters.originPoints, true);

        for (int i = 0; i < groundRaycastParameters.originPoints.Length; i++)
        {
            groundRaycastParameters.originPoints[i] += Vector2.up * GROUND_RAYCAST_ORIGIN_OFFSET;
        }

        groundRaycastParameters.direction = Vector2.down;

        altGroundRaycastParameters.originPoints = new Vector2[3];
        InitRaycastOriginPoints(altGroundRaycastParameters.originPoints, true);
        // The alt filter's mask is set once here, whereas the main ground mask is reassigned on
        // every fixed step. The alt origins are not raised, so they sit on the bottom edge.
        altGroundRaycastParameters.direction = Vector2.down;
        altGroundRaycastParameters.filter.SetLayerMask(masks.l_whatIsGround);

        ceilingRaycastParameters.originPoints = new Vector2[3];
        InitRaycastOriginPoints(ceilingRaycastParameters.originPoints, false);
        ceilingRaycastParameters.direction = Vector2.up;
        ceilingRaycastParameters.distance = 30f;
        ceilingRaycastParameters.filter.SetLayerMask(masks.l_whatIsCeiling);
    }

    /// <summary>
    /// Fills three offsets from the body collider's centre along its bottom or top edge. With
    /// extents (0.4, 0.9) and useBottom, the offsets are (-0.4,-0.9), (0,-0.9) and (0.4,-0.9).
    /// </summary>
    private void InitRaycastOriginPoints(Vector2[] result, bool useBottom)
    {
        Vector2 extents = GetBodyCollider().bounds.extents;
        float yPos = useBottom ? -extents.y : extents.y;
        result[0] = new Vector2(-extents.x, yPos);
        result[1] = new Vector2(0f, yPos);
        result[2] = new Vector2(extents.x, yPos);
    }

    public override void dematerialize()
    {
        base.dematerialize();
        groundRaycastParameters.result.Clear();
        ceilingRaycastParameters.result.Clear();
    }
    
    public LayerMask GetGroundDetectionMask()
    {
        return masks.l_whatIsGround;
    }

    public LayerMask GetCeilingDetectionMask()
    {
        return masks.l_whatIsCeiling;
    }

    public Vector2 GetCurrentVelocity()
    {
        return rigidBody2D.linearVelocity;
    }

    //--------------------------------------
    //--------------------------------------
    // COLLISIONS & STATE
    //--------------------------------------
    //--------------------------------------
    /// <summary>
    /// Returns the bounds of all attached colliders in world space
    /// </summary>
    public Vector2 GetVerticalBoundsOfColliders()
    {
        Collider2D[] colliders = GetAttachedColliders();
        return ComputeVerticalBoundsOf(colliders);
    }

    /// <summary>
    /// Compute the bounds of all attached colliders in world space
    /// </summary>
    /// <returns>Attached colliders</returns>
    public Collider2D[] GetAttachedColliders()
    {
        if (colliders == null)
        {
            colliders = new Collider2D[rigidBody2D.attachedColliderCount];
            rigidBody2D.GetAttachedColliders(colliders);
        }

        return colliders;
    }

    /// <summary>
    /// Returns the first collider whose name contains "body" -> "Body"
    /// </summary>
    public Collider2D GetBodyCollider()
    {
        if (bodyCollider != null)
        {
            return bodyCollider;
        }

        // When no collider name contains "body", the method returns null and this search repeats
        // on every call.
        foreach (Collider2D collider in GetAttachedColliders())
        {
            if (collider.name.ToLower().Contains(col_body_name))
            {
                bodyCollider = collider;
                return collider;
            }
        }

        return bodyCollider;
    }

    private Vector2 ComputeVerticalBoundsOf(Collider2D[] colliders)
    {
        // Seeds the bounds with the first collider, so at least one attached collider is required.
        // For example, spans 0..2 and -1..1 give (-1, 2).
        Vector2 bounds = new Vector2(colliders[0].bounds.min.y, colliders[0].bounds.max.y);

        foreach (Collider2D collider in colliders)
        {
            bounds.x = Mathf.Min(bounds.x, collider.bounds.min.y);
            bounds.y = Mathf.Max(bounds.y, collider.bounds.max.y);
        }

        return bounds;
    }

    public bool IsFalling()
    {
        return !IsGrounded() && rigidBody2D.linearVelocity.y < 0.0f;
    }

    public bool IsGrounded()
    {
        return grounded;
    }

    public bool IsTouchingGround()
    {
        return rigidBody2D.IsTouchingLayers(masks.l_whatIsGround);
    }

    public Collider2D GetCurrentGroundCollider()
    {
        // Results are appended from the left, centre and then right origin, so index 0 comes from
        // the leftmost ray that hit.
        return groundRaycastParameters.result.colliders.Count > 0 ? groundRaycastParameters.result.colliders[0] : null;
    }

    public bool IsGroundSlopeSteeperThan(int angle)
    {
        return GroundDetected() && IsSteeperThan(GetGroundNormal(), angle);
    }

    private bool IsSteeperThan(Vector2 normal, int angle)
    {
        if (!cachedCosines.ContainsKey(angle))
        {
            cachedCosines.Add(angle, Mathf.Cos(angle * Mathf.Deg2Rad));
        }

        // For a unit normal, y is the cosine of the slope angle. With angle 30 the cosine is
        // 0.866, and a 45-degree slope's normal y of 0.707 falls below it, so that slope counts as
        // steeper.
        return (Mathf.Abs(normal.y) < cachedCosines[angle]);
    }

    /// <summary>
    /// return the normal of the gentlest slope, if the normal points right, it means the grounds slopes to the right. Left for the opposite
    /// so use this:
    /// Vector2 normal = GetGroundNormal()
    /// // RIGHT SLOPE
    /// if(normal.x > 0f) { // DO SOMETHING }
    /// // LEFT SLOPE
    /// else if(normal.x < 0f) { // DO SOMETHING }
    /// </summary>
    /// <returns></returns>
    public Vector2 GetGroundNormal()
    {
        if (!GroundDetected())
        {
            return Vector2.zero;
        }

        return GetGentlestSlopeNormalAmongst(groundRaycastParameters.result.hits);
    }

    private Vector2 GetGentlestSlopeNormalAmongst(List<RaycastHit2D> candidates)
    {
        // Starts from a normal with |x| = 1, so any less tilted hit replaces it. Normals (0.5,
        // 0.87) and (0, 1) give (0, 1), and if no hit is gentler, Vector2.right is returned.
        Vector2 gentlestNormal = Vector2.right;

        foreach (RaycastHit2D candidate in candidates)
        {
            if (Mathf.Abs(candidate.normal.x) < Mathf.Abs(gentlestNormal.x))
            {
                gentlestNormal = candidate.normal;
            }
        }

        return gentlestNormal;
    }

    public string GetCurrentGroundType()
    {
        if (!GroundDetected())
        {
            return string.Empty;
        }

        // Returns the tag of the first collider hit, or empty if that entry is null.
        return groundRaycastParameters.result.colliders[0]?.tag ?? string.Empty;
    }

    public bool IsThereGroundAt(float distance)
    {
        if (GroundDetected())
        {
            return true;
        }

        // This point is reached only when the regular ground rays found nothing. These rays start
        // at the bottom edge and always use the ground mask, even on the grappling layer.
        altGroundRaycastParameters.distance = distance;
        FindGroundColliders(altGroundRaycastParameters);
        return altGroundRaycastParameters.result.colliders.Count > 0;
    }


    /// <summary>
    /// Checks if ground under us :>
    /// </summary>
    /// <returns></returns>
    public bool GroundDetected()
    {
        return groundRaycastParameters.result.colliders.Count > 0;
    }

    /// <summary>
    /// Checks if there is a collider of the given layer in the given direction
    /// </summary>
    /// <returns></returns>
    public bool IsThereColliderAt(Vector2 direction, float distance, string layerName)
    {
        // NameToLayer returns -1 for an unknown name, and C# masks the shift count to five bits,
        // so the mask then selects layer 31.
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        return Physics2D.Raycast(brain.position, direction, distance, layerMask).collider != null;
    }

    /// <summary>
    /// Returns the nearest ceiling's distance, up from the bodys center
    /// </summary>
    /// <returns></returns>
    public float GetCeilingDistance()
    {
        // Casts at most once per fixed step while hits exist, because updateFixedKappa clears the
        // ceiling result. When nothing was hit, the cast repeats on every call.
        if (ceilingRaycastParameters.result.hits.Count == 0)
        {
            FindGroundColliders(ceilingRaycastParameters);
        }

        // Returns 100 when no ceiling is hit. Since the rays are 30 long, any real hit is smaller,
        // measured from the top edge rather than the centre.
        float nearestDistance = 100f;
        foreach (RaycastHit2D hit in ceilingRaycastParameters.result.hits)
        {
            nearestDistance = Mathf.Min(nearestDistance, hit.distance);
        }

        return nearestDistance;
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);

        // While the body is kinematic, the ground results and grounded flag keep their last
        // values, but the ceiling result is cleared either way.
        if (IsPhysicActive)
        {
            groundRaycastParameters.filter.SetLayerMask(GetGroundRaycastLayerMaskToUse());
            groundRaycastParameters.distance = GROUND_RAYCAST_ORIGIN_OFFSET * 1.5f;
            FindGroundColliders(groundRaycastParameters);
            DetectGroundedStateChanges();
        }

        ceilingRaycastParameters.result.Clear();
    }

    private LayerMask GetGroundRaycastLayerMaskToUse()
    {
        // Layer 15 is treated as the grappling layer, where ceiling colliders act as ground for
        // the ground rays.
        int GRAPPLING_LAYER = 15;
        if (brain.gameObject.layer != GRAPPLING_LAYER)
        {
            return masks.l_whatIsGround;
        }
        else
        {
            return masks.l_whatIsCeiling;
        }
    }

    private void FindGroundColliders(RaycastParameters parameters)
    {
        // Each ray appends to the same result, so a collider hit by several rays appears once per
        // ray.
        parameters.result.Clear();
        Vector2 origin = GetBodyCollider().bounds.center;
        foreach (Vector2 originPoint in parameters.originPoints)
        {
            int count = Physics2D.Raycast(origin + originPoint, parameters.direction, parameters.filter,
                                          parameters.tmpHits, parameters.distance);
            AddOnlyGroundCollidersToResult(parameters, count);
        }
    }

    private void AddOnlyGroundCollidersToResult(RaycastParameters parameters, int count)
    {
        for (int i = 0; i < count; i++)
        {
            RaycastHit2D tmpHit = parameters.tmpHits[i];
            // A fraction of 0 means the ray started inside that collider, so such hits are
            // dropped; the RaycastHit2D bool check requires a collider.
            if (tmpHit.fraction != 0 && tmpHit && IsGround(tmpHit.collider))
            {
                parameters.result.hits.Add(tmpHit);
                parameters.result.colliders.Add(tmpHit.collider);
            }
        }
    }

    private bool IsGround(Collider2D collider)
    {
        // Excludes triggers, the body collider itself, and any collider whose collision with an
        // attached collider is ignored.
        return !collider.isTrigger && collider != GetBodyCollider() && !CollisionIgnoredWith(collider);
    }

    private bool CollisionIgnoredWith(Collider2D collider)
    {
        foreach (Collider2D bodyCollider in colliders)
        {
            if (Physics2D.GetIgnoreCollision(collider, bodyCollider))
            {
                return true;
            }
        }

        return false;
    }

    private void DetectGroundedStateChanges()
    {
        // Leaving the ground takes effect immediately and resets the counter.
        if (groundRaycastParameters.result.colliders.Count == 0 && grounded)
        {
            grounded = false;
            groundedSince = 0;
            return;
        }

        if (groundRaycastParameters.result.colliders.Count > 0 && !grounded)
        {
            // Landing is accepted on a step with zero or downward velocity, or once ground was
            // found during six earlier rising steps, so the seventh such rising step lands.
            bool isDescending = rigidBody2D.linearVelocity.y <= 0;
            if (isDescending || groundedSince > 5)
            {
                grounded = true;
                return;
            }

            groundedSince += 1;
        }
    }

    public Vector2 RayGroundPosition()
    {
        // Casts 10 units straight down from brain.position on the ground mask, and returns
        // brain.position itself when nothing is hit.
        RaycastHit2D hit = Physics2D.Raycast(brain.position, Vector2.down, 10, (int)masks.l_whatIsGround);
        if (hit.collider != null)
        {
            return hit.point;
        }

        return brain.position;
    }

    public override string stringify()
    {
        return base.stringify()
             + string.Format("\nGROUNDED : {0}", IsGrounded())
             + string.Format("\nFALLING : {0}", IsFalling())
             + string.Format("\nVELOCITY : {0}", rigidBody2D.linearVelocity);
    }
}
