/*
 * Wraps an OisterBuildable with a trigger BoxCollider2D on the building layer and uses it to test
 * and adjust placement. initBounds must run first, since most other members read uCollider.
 * SetupDefaultConnectors must run before the connector methods, which write into the arrays it
 * allocates. CanBePlaced combines per-corner ray tests against each ground layer with overlap
 * queries against terrain, other buildings and obstacles, and TrySnapToGround uses the same tests
 * to set the buildable's height. Objects created for a placement are tracked so they can be
 * dematerialized together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds a buildable, the preset slot it occupies and a lazily created bounds wrapper; it counts as
/// placed while a slot is set.
/// </summary>
[System.Serializable]
[Obsolete]
public class WrapperBuildable
{
    protected bool _isPositionValid = false;
    public bool IsPositionValid => _isPositionValid;

    WrapperBuildableBounds _bounds;
    OisterBuildable _buildable;
    ConstructionPresetPosition _slot;
    
    public OisterBuildable getBuildableItem()
    {
        return _buildable;
    }

    public bool IsPlaced => _slot != null;
    /// <summary>
    /// The first access calls initBounds, which adds a collider to the buildable's GameObject.
    /// </summary>
    public WrapperBuildableBounds Bounds {
        get {
            if (_bounds == null) {
                initBounds();
            }
            return _bounds;
        }
    }

    /// <summary>
    /// Returns early once initialised, so each wrapper adds only one collider.
    /// </summary>
    public void initBounds() {
        if (_bounds != null) {
            return;
        }
        _bounds = new WrapperBuildableBounds();
        _bounds.initBounds(_buildable);
    }
}

[Serializable]
public class WrapperBuildableBounds
{
    protected OisterBuildable buildable;

    /// <summary>
    /// Trigger collider added in initBounds; its world bounds drive every placement query and
    /// position helper.
    /// </summary>
    public BoxCollider2D uCollider;
    /// <summary>
    /// Overlap results are only checked for a count above zero, so five slots are enough.
    /// </summary>
    Collider2D[] collisionHitBuffer = new Collider2D[5];
    Bounds bottomBounds;

    /// <summary>
    /// Set by SetCenterPosition to minus the collider's half height.
    /// </summary>
    Vector2 positionOffset;
    protected Vector2[] worldConnectors;
    protected Vector2[] defaultConnectors;

    /// <summary>
    /// Objects created alongside this placement, dematerialized together by
    /// disposeOfGeneratedObjects.
    /// </summary>
    protected List<OisterBase> generatedObjects = new List<OisterBase>();

    /// <summary>
    /// Buildables are moved to this layer, so the building check in CanBePlaced also sees other
    /// wrapped buildables.
    /// </summary>
    const string _layer_building = "Scrapling";
    const string _layer_ground = "Ground";
    const string _layer_platform = "Platform";
    const string _layer_obstacle = "Obstacle";

    /// <summary>
    /// Each call adds another collider, sized from RelativeBounds and offset to the bbox's local
    /// position.
    /// </summary>
    public virtual void initBounds(OisterBuildable buildable) {
        this.buildable = buildable;
        uCollider = buildable.gameObject.AddComponent<BoxCollider2D>();
        Bounds baseBounds = buildable.RelativeBounds;
        uCollider.offset = buildable.getBbox().transform.localPosition;
        uCollider.size = baseBounds.size;
        uCollider.isTrigger = true;
        // uCollider.gameObject is the buildable's own GameObject, so the whole buildable moves to
        // the building layer.
        uCollider.gameObject.layer = LayerMask.NameToLayer(_layer_building);

        bottomBounds = new Bounds();
    }

    /// <summary>
    /// Forgets generated objects without dematerializing them; disposeOfGeneratedObjects removes
    /// them from the world.
    /// </summary>
    public virtual void reset() {
        generatedObjects.Clear();
    }

    public List<OisterBase> getGeneratedObjects()
    {
        return generatedObjects;
    }

    public void addGeneratedObject(OisterBase obj) {
        generatedObjects.Add(obj);
    }

    public void disposeOfGeneratedObjects() {
        for (int i = 0; i < generatedObjects.Count; i++) {
            generatedObjects[i].dematerialize();
        }
        generatedObjects.Clear();
    }

    /// <summary>
    /// Returns the arrays UpdateConnectors refreshes; they stay null until SetupDefaultConnectors
    /// runs.
    /// </summary>
    public virtual Vector2[] getConnectors() {
        return worldConnectors;
    }

    /// <summary>
    /// Writes the collider's bottom-left and bottom-right world corners into the array that
    /// SetupDefaultConnectors allocated.
    /// </summary>
    public virtual Vector2[] getDefaultConnectors() {

        defaultConnectors[0] = uCollider.bounds.min;
        defaultConnectors[1] = uCollider.bounds.max;
        defaultConnectors[1].y = defaultConnectors[0].y;

        return defaultConnectors;
    }

    /// <summary>
    /// A one-unit strip along the collider's bottom edge; a collider spanning y 2 to 6 gives y 2 to
    /// 3. The ground checks use only its bottom corners and width.
    /// </summary>
    public Bounds getBottomBounds() {
        Vector2 min = uCollider.bounds.min;
        Vector2 max = uCollider.bounds.max;
        max.y = min.y + 1f; 
        bottomBounds.SetMinMax(min, max);

        return bottomBounds;
    }

    /// <summary>
    /// Fails on overlap with buildings or obstacles, or on a collision reported by
    /// TiniesConstructOisterCollisions. Terrain overlap is tested only when neither ground check
    /// passes, because a passing check already accepts corners sunk within the penetration
    /// tolerance.
    /// </summary>
    public bool CanBePlaced()
    {
        ContactFilter2D contactFilter2D = new ContactFilter2D();
        // Triggers must be included because the other buildables' colliders are triggers.
        contactFilter2D.useTriggers = true;
        // The snap target is discarded here; only the boolean results matter.
        Vector2 snapTargetPosition = Vector2.zero;
        
        // check for placement potential
        // if out of ground vertical layers 
        bool intersectedUpGround = CheckGroundConstraints(ref snapTargetPosition,
            LayerMask.GetMask(_layer_ground),
            TiniesConstructionManager.instance.constructionParams.groundSnapDistance,
            TiniesConstructionManager.instance.constructionParams.groundPenetrationTolerance);
        bool intersectedUpPlatform = CheckGroundConstraints(ref snapTargetPosition,
            LayerMask.GetMask(_layer_platform),
            TiniesConstructionManager.instance.constructionParams.groundSnapDistance,
            TiniesConstructionManager.instance.constructionParams.platformPenetrationTolerance);
        // check if no snapping, needed tolerance for snapping are exceeded, so don't check penetration again
        if (!intersectedUpGround && !intersectedUpPlatform)
        {
            // then we should check for terrain simple overlap in the 2 layers
            contactFilter2D.SetLayerMask(LayerMask.GetMask(_layer_ground, _layer_platform));
            bool terrainOverlap = uCollider.Overlap(contactFilter2D, collisionHitBuffer) > 0;
            if (terrainOverlap)
                return false;
        }
        
        // check if colliding against other buildings
        contactFilter2D.SetLayerMask(LayerMask.GetMask(_layer_building, _layer_obstacle));
        bool buildingOverlap = uCollider.Overlap(contactFilter2D, collisionHitBuffer) > 0;
        if (buildingOverlap)
            return false;
        
        if (TiniesConstructOisterCollisions.instance.checkCollision(buildable))
            return false;

        // can be placed now
        return true;
    }

    /// <summary>
    /// Each bottom corner must either touch upward-facing ground within snapToleranceFromAbove
    /// below it or sit under a downward-facing surface within penetrationTolerance above it, and
    /// both corners must pass. The output starts at the strip's bottom centre, and its y drops to
    /// the lowest accepted hit; for example, corners at y 5 with ground hits at 4.8 and 4.5 give
    /// 4.5.
    /// </summary>
    bool CheckGroundConstraints(ref Vector2 groundHitCenterPoint, int groundLayer, float snapToleranceFromAbove, float penetrationTolerance)
    {
        Bounds whBounds = getBottomBounds();
        groundHitCenterPoint.x = whBounds.center.x;
        groundHitCenterPoint.y = whBounds.min.y;
        Vector2 leftCorner = whBounds.min;
        Vector2 rightCorner = leftCorner + Vector2.right * whBounds.size.x;
        // left snap down, right snap down 
        bool leftTouchdown = false;
        bool rightTouchdown = false;
        // left snap up, right snap up
        bool leftPenetration = false;
        bool rightPenetration = false;

        // there we check for valid ground child colliders from the layer at hand
        RaycastHit2D raycastResult = Physics2D.Raycast(leftCorner, Vector2.down, snapToleranceFromAbove, groundLayer);
        if (raycastResult.collider != null)
        {
            // consistent ground, out of penetration at least. Let's deny orphan colliders, oriented upside down
            leftTouchdown = Vector2.Dot(raycastResult.normal, Vector2.up) > 0f;
            // even with orphan, don't forget recording the closer result height
            if (leftTouchdown && raycastResult.point.y < groundHitCenterPoint.y)
            {
                groundHitCenterPoint.y = raycastResult.point.y;
            }
        }

        // An upward hit with a downward-facing normal means the corner lies below a surface within
        // the tolerance.
        raycastResult = Physics2D.Raycast(leftCorner, Vector2.up, penetrationTolerance, groundLayer);
        if (raycastResult.collider != null)
        {
            // consistent surface
            leftPenetration = Vector2.Dot(raycastResult.normal, Vector2.up) < 0f;
            // even with orphan, don't forget recording the closer result height
            if (leftPenetration && raycastResult.point.y < groundHitCenterPoint.y)
            {
                groundHitCenterPoint.y = raycastResult.point.y;
            }
        }
        
        // repeat with right side cast
        raycastResult = Physics2D.Raycast(rightCorner, Vector2.down, snapToleranceFromAbove, groundLayer);
        if (raycastResult.collider != null)
        {
            // consistent ground, out of penetration at least. Let's deny orphan colliders, oriented upside down
            rightTouchdown = Vector2.Dot(raycastResult.normal, Vector2.up) > 0f;
            // even with orphan, don't forget recording the closer result height
            if (rightTouchdown && raycastResult.point.y < groundHitCenterPoint.y)
            {
                groundHitCenterPoint.y = raycastResult.point.y;
            }
        }

        raycastResult = Physics2D.Raycast(rightCorner, Vector2.up, penetrationTolerance, groundLayer);
        if (raycastResult.collider != null)
        {
            // consistent surface
            rightPenetration = Vector2.Dot(raycastResult.normal, Vector2.up) < 0f;
            // even with orphan, don't forget recording the closer result height
            if (rightPenetration && raycastResult.point.y < groundHitCenterPoint.y)
            {
                groundHitCenterPoint.y = raycastResult.point.y;
            }
        }

        return (leftTouchdown|| leftPenetration) && (rightTouchdown || rightPenetration);
    }
    
    /// <summary>
    /// Stores the current position for RestorePreviousPosition; before the first call the stored
    /// position is zero.
    /// </summary>
    public void Unplace()
    {
        previousPlacedPosition = buildable.transform.position;
    }

    public void RestorePreviousPosition()
    {
        buildable.transform.position = previousPlacedPosition;
        // Syncs transforms so physics queries made right after see the restored collider position.
        Physics2D.SyncTransforms();
    }
    
    // ------------
    // Constructible bound methods
    Vector2 previousPlacedPosition;

    /// <summary>
    /// Tries ground first and platforms only if ground fails, and changes only the buildable's
    /// height while x stays put.
    /// </summary>
    protected bool TrySnapToGround() {
        Vector2 snapTargetPosition = Vector2.zero;
        
        if (CheckGroundConstraints(ref snapTargetPosition,
            LayerMask.GetMask(_layer_ground),
            TiniesConstructionManager.instance.constructionParams.groundSnapDistance,
            TiniesConstructionManager.instance.constructionParams.groundPenetrationTolerance))
        {
            Vector2 currentPos = buildable.transform.position;
            currentPos.y = snapTargetPosition.y;
            buildable.position = currentPos;
            return true;
        }

        if (CheckGroundConstraints(ref snapTargetPosition,
            LayerMask.GetMask(_layer_platform),
            TiniesConstructionManager.instance.constructionParams.groundSnapDistance,
            TiniesConstructionManager.instance.constructionParams.platformPenetrationTolerance))
        {
            Vector2 currentPos = buildable.transform.position;
            currentPos.y = snapTargetPosition.y;
            buildable.position = currentPos;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Subclasses may extend this; the base version succeeds only when snapping to ground or a
    /// platform works.
    /// </summary>
    protected virtual bool CustomPostPlacement()
    {
        // first try
        bool grounded = TrySnapToGround();
        // if not grounded, fail.
        return grounded;
    }
    
    protected virtual void OnConstructionFinished()
    {
    }

    /// <summary>
    /// Dematerializes only the buildable; generated objects are not disposed here.
    /// </summary>
    public virtual void OnDeleted()
    {
        buildable.dematerialize();
    }

    /// <summary>
    /// Allocates both connector arrays and fills them with the collider's bottom-left and
    /// bottom-right corners; it must run before getDefaultConnectors or UpdateConnectors.
    /// </summary>
    [ContextMenu("SetupDefaultConnectors")]
    protected void SetupDefaultConnectors()
    {
        defaultConnectors = new Vector2[2];
        worldConnectors = new Vector2[2];
        defaultConnectors[0] = uCollider.bounds.min;
        defaultConnectors[1] = uCollider.bounds.max;
        defaultConnectors[1].y = defaultConnectors[0].y;
        worldConnectors[0] = defaultConnectors[0];
        worldConnectors[1] = defaultConnectors[1];
    }
    
    /// <summary>
    /// Refreshes both arrays in place, so callers holding them see the new corners.
    /// </summary>
    protected virtual void UpdateConnectors()
    {
        defaultConnectors[0] = uCollider.bounds.min;
        defaultConnectors[1] = uCollider.bounds.max;
        defaultConnectors[1].y = defaultConnectors[0].y;
        worldConnectors[0] = defaultConnectors[0];
        worldConnectors[1] = defaultConnectors[1];
    }
    
    /// <summary>
    /// Same segment test as the manager's, against this wrapper's collider bounds.
    /// </summary>
    public bool CheckCollisionAgainstLine(Vector3 a, Vector3 b)
    {
        float dist;
        Vector3 dir = b - a;
        bool result = uCollider.bounds.IntersectRay(new Ray(a, dir.normalized), out dist);
        return result && 0f < dist && dist < dir.magnitude;
    }

    /// <summary>
    /// Treats position as the collider's centre height and puts the pivot half the height below it;
    /// for example, half height 2 and position (3,5) give (3,3). GetCenterPosition reverses this.
    /// </summary>
    public virtual void SetCenterPosition(Vector2 position)
    {
        positionOffset = -Vector3.up * uCollider.bounds.extents.y;
        buildable.transform.position = position + positionOffset;
    }
    
    /// <summary>
    /// Treats the anchor's position as screen coordinates and sets z to the camera's distance from
    /// z=0, so the converted point lands on that plane for a camera looking along z.
    /// </summary>
    public void SnapToCameraPosition(Transform anchor)
    {
        Camera cam = Camera.main;
        Vector3 screenPos = anchor.position;
        screenPos.z = -cam.transform.position.z;
        Vector2 worldPos = cam.ScreenToWorldPoint(screenPos);
        buildable.position = worldPos;
    }
    
    public Vector2 GetCenterPosition()
    {
        return buildable.transform.position + Vector3.up*uCollider.bounds.extents.y;
    }

    /// <summary>
    /// Pivot plus the full collider height, which is the top edge when the pivot sits at the
    /// bottom.
    /// </summary>
    public Vector2 GetTopPosition() {
        return buildable.transform.position + Vector3.up*uCollider.bounds.size.y;
    }

    protected virtual void DrawWorldBounds()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(uCollider.bounds.center, uCollider.bounds.size);
    }

    /// <summary>
    /// Draws with whatever Gizmos colour is current.
    /// </summary>
    protected virtual void DrawGhost()
    {
        Gizmos.DrawCube(uCollider.bounds.center, uCollider.bounds.size);
    }

    void DrawNeighboursConnectionRadius()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(buildable.transform.position, TiniesConstructionManager.instance.neighbourConnectionRadius);
    }
}
