/*
 * Models a falling stream running from castPivot down to the ground found by a raycast, shortened
 * by any closed blocker (the shutter or an umbrella) below the pivot. Each update it recomputes
 * the effective bottom. When that changes, it moves the bottom vfx, the dirty bounds and the sound
 * tracker points, and shows or hides the puddle. Brains entering are cleaned unless an umbrella
 * shields them. Brains with an umbrella proxy count as blockers while inside. Forced validation
 * re-casts the ground and fits the boxes.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterTrickle
    : OisterLiquid
{

    [Header("trickle locals setup")]
    public Transform castPivot;

    public DataDetection ground;
    [SerializeField, ReadOnly]
    float buffGround;

    [Header("local dependencies")]
    [SerializeField]
    OisterPuddle puddle;
    public Transform vfxBottomKill;
    [SerializeField]
    TinyTrackerObjectInZone tinyTrackerObjectInZone;

    [Header("can block")]
    [SerializeField, Tooltip("possible interruptor")]
    OisterShutter shutter;
    [SerializeField]
    BoundingBoxBounds dirtyBounds;


    [Header("react to")]
    [Tooltip("la box des sub elements pour changer l'état du tiny")]
    public float dirtyScale = .55f;



    /// <summary>
    /// Holds the shutter, added on materialize, and umbrella proxies of brains while they are
    /// inside. Cleared on dematerialize.
    /// </summary>
    List<IShutterBlocker> blockers = new List<IShutterBlocker>();


    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);
    }

    public float fallingWaterWidth
    {
        get
        {
            return Bbox.getBoxSize().x; // shoudl be usefull when vfxing water falling param
        }
    }


    public float top
    {
        get
        {
            // Falls back to this transform's y when there is no pivot.
            return castPivot?.position.y ?? transform.position.y;
        }
    }


    public float Bottom
    {
        get
        {
            // Keeps the highest top of a closed blocker that is not above the pivot. For example,
            // with ground 0, a closed shutter top at 3, a closed umbrella top at 5 and the pivot
            // at 4, the result is 3. Open blockers are ignored.
            var buff = buffGround;
            foreach(var blocker in blockers)
            {
                if (blocker.isInOpenPosition())
                    continue;
                float candidate = blocker.getTopPosition().y;
                if (candidate > buff && candidate <= castPivot.position.y)
                    buff = candidate;
            }
            return buff;
        }
    }


    public bool isBlocked 
    { 
        get 
        {
            // A single closed blocker is enough to count the stream as blocked.
            return blockers.Exists(blocker => !blocker.isInOpenPosition());
        } 
    }


    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if(dirtyBounds != null){
            // The dirty width follows the main box width × dirtyScale and is rewritten only when
            // it changes or validation is forced.
            var newSize = Bbox.getBoxSize().x * dirtyScale;
            if (newSize != dirtyBounds.sizeWidth || force){
                dirtyBounds.sizeWidth = newSize;
                setSpecificDirty(dirtyBounds, false);
                setDirty("", false);
            }
        }

        if (force)
        {
            // The ground cast and box fitting run only on forced validation. buffGround keeps the
            // result for Bottom at runtime.
            var gndDistance = castToGround();
            buffGround = gndDistance;

            // Stretches the main box vertically between the pivot and the ground.
            Bbox.containsY(castPivot.transform.position.y, buffGround);
            resizeBlocked(Bottom);
            setDirty("", false);
            setSpecificDirty(Bbox, false);
        }
        if (force)
        {
            setDirty("", false);
            setSpecificDirty(Bbox, false);
            setSpecificDirty(dirtyBounds, false);
        }
    }
    float castToGround()
    {
        if (castPivot == null)
        {
            Debug.LogWarning("CANT CAST : no pivot given ?", this);
            // Without a pivot, this transform's y stands for the ground.
            return transform.position.y;
        }

        var hit = Physics2D.Raycast(castPivot.position, Vector2.down, float.PositiveInfinity, ground.l_whatIsGround);

        if (hit.collider != null)
        {
            Debug.DrawLine(castPivot.position, hit.point, Color.green, .2f);
            // Lowering the hit by 0.1 makes the box reach slightly into the ground collider.
            hit.point += (Vector2.down * .1f);//marging down to not get bump between colliders, will be deleted in next @func resizeBlocked by setSpecificDirty typed boudingbox
            return hit.point.y;
        }

        Debug.DrawLine(castPivot.position, transform.position, Color.red, .1f);
        Debug.Log($"{name} can't locate ground, return itself as ground position", this);
        // With no ground hit, the pivot's y is returned, so the stream has zero length.
        return castPivot.position.y; //ultmate fallback

    }


    protected override void setupInternal()
    {
        base.setupInternal();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Setting 0 forces the next oisterUpdate to resize, unless Bottom is exactly 0.
        previousBottom = 0;

        if (shutter != null)
            blockers.Add(shutter);
    }



    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        blockers.Clear();
    }



    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }

    protected override void ActOn(BrainBase brain)
    {
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        // needs umbrella

        var proxy = brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>();
        // The brain's umbrella blocks the stream while the brain is inside. A closed umbrella
        // gives no protection, so the brain is cleaned.
        if (proxy != null)
        {
            blockers.Add(brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>());
            if (!proxy.isUmbrellaOpen())
                CleanUp(brain);
        }
        else
        {
            // A brain without an umbrella is cleaned when no umbrella blocker exists, or when the
            // umbrella found is closed with its top above the brain. It stays dirty under an open
            // umbrella, or a closed one whose top is at or below it.
            var umbrella = umbrellaInBlockers();
            if (umbrella == null)
                CleanUp(brain);
            else if (!umbrella.isUmbrellaOpen() && umbrella.getTopPosition().y > brain.position.y)
                CleanUp(brain);
        }


    }


    KappaUmbrellaProxy umbrellaInBlockers()
    {
        foreach (var blocker in blockers)
        {
            // Returns the first umbrella proxy among the blockers. The shutter is skipped by the
            // type test.
            if(blocker is KappaUmbrellaProxy proxy)
                return proxy;
        }
        return null;
    }

    void CleanUp(BrainBase brain)
    {
        brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp();
        brain.GetConcreteCapacityOfType<KappaDirtyPetrol>()?.CleanUp();
        brain.GetConcreteCapacityOfType<KappaDirtyMud>()?.CleanUp();
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);
        // List.Remove does nothing if the proxy is not in the list.
        if (brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>() != null)
            blockers.Remove(brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>());
    }

    float previousBottom;
    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        var newbottom = Bottom;
        // Exact float comparison: resizing runs only when the bottom value actually changes.
        if (previousBottom == newbottom)
            return;

        resizeBlocked(newbottom);
        previousBottom = newbottom;
    }

    void resizeBlocked(float bottom)
    {
        // Every dependent is moved to the new bottom. The puddle sits at the vfx point and is
        // shown only while no closed blocker exists.
        setVfx(bottom);
        if (dirtyBounds != null)
            dirtyBounds.containsY(top, bottom);
        setSoundPositionTracker(top, bottom);

        if (puddle != null)
        {
            puddle.position = vfxBottomKill.position;
            if (!isBlocked)
                puddle.materialize();
            else
                puddle.dematerialize();
        }


    }

    void setVfx(float y)
    {
        var pos = vfxBottomKill.position;
        pos.y = y;
        // x is pinned to this transform, so only the height follows the bottom.
        pos.x = transform.position.x;
        vfxBottomKill.position = pos;
    }


    void setSoundPositionTracker(float top, float bottom)
    {
        if (tinyTrackerObjectInZone == null)
            return;

        // Only a two-point tracker is updated, with point 0 at the top and point 1 at the bottom.
        // Other point counts are left as they are.
        if (tinyTrackerObjectInZone.pointsPositions.Length == 2)
        {
            tinyTrackerObjectInZone.pointsPositions[0].y = top;
            tinyTrackerObjectInZone.pointsPositions[1].y = bottom;
        }
    }

    public override string stringify()
    {
        return base.stringify()
            + $"\n gnd?{buffGround}"
            + $"\n vfx?{vfxBottomKill.position}"
            ;
    }

    protected override void drawGizSelec()
    {
        base.drawGizSelec();
        if (castPivot != null)
        {
            Debug.DrawLine(castPivot.position, castPivot.position + Vector3.down, Color.cyan);
        }
    }



}
