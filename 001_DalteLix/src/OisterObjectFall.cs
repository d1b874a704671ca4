/*
 * Drops a deadly object from a height onto the ground below it. The landing point is this actor's
 * own position, which setupFall places one unit under the ground hit beneath the start point,
 * while the death object starts at that start point. When a trigger box exists, materializing arms
 * it and the first tiny critter to enter starts the fall; fall can also be called directly. Each
 * frame while falling the object moves toward the landing point and the shadow grows; on arrival
 * the impact effects play, the object is made active and the actor may despawn.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class OisterObjectFall : OisterActor<BrainBase>
{
    const string anim_float_appear = "_Appear";

    const string anim_bool_falling = "falling";


    [Header("refs")]
    public OisterDeath deathObject;
    /// <summary>
    /// Start height of the fall, used to measure fall progress for the shadow.
    /// </summary>
    Vector2 deathObjectFallOrigin;
    public Animator deathAnimator;
    public Transform shadowContainer;
    public Transform shadowCircle;
    public Renderer shadowRenderer;

    public float shadowScaleOffset = 1f;
    public Transform raycastOrigin;

    [Header("balancing")]
    public LayerMask groundDetection;
    [SerializeField, ReadOnly] float progressFall;
    [Tooltip("remove the whole asset when it touches the ground")]
    public bool despawnOnTouchGround = true;
    bool _falling;
    public float fallSpeed = 2f;
    
    /// <summary>
    /// The landing point is the actor's position, so moving the actor moves where the object lands.
    /// </summary>
    Vector2 FallDestination => transform.position;
    /// <summary>
    /// With a trigger box the fall waits for a critter; without one it starts only when fall is
    /// called.
    /// </summary>
    bool IsFallOnTrigger => Bbox != null;

    public ParticleSystem particlesFall;
    public ParticleSystem particlesImpact;

    protected override void build()
    {
        base.build();

        deathObjectFallOrigin = deathObject.position;
        
        hideShadow();
    }


    

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        deathObject.activate();

        if (IsFallOnTrigger)
        {
            Bbox.setUsable(true);
            fetchFallData(deathObject.position);
        }
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        hideShadow();
        _falling = false;
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        var brainTiny = brain as BrainCritterTiny;
        if (brainTiny == null)
        {
            return;
        }

        // The box is disabled before falling so further critters entering cannot restart the fall.
        if (IsFallOnTrigger && Bbox.isUsable())
        {
            Bbox.setUsable(false);
            fall();
        }
    }


    protected override bool CanActOn(BrainBase brain)
    {

        return true;
    }

    protected override void ActOn(BrainBase brain)
    {

    }



    /// <summary>
    /// Returns the first ground hit straight below the origin, or zero when nothing is hit.
    /// </summary>
    Vector2 fetchFallData(Vector2 rayOrigin)
    {
        RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.down, Mathf.Infinity, (int)groundDetection);

        if (hit.collider == null)
        {
            return Vector2.zero;
        }

        return hit.point;
    }

    void alignVFXAtDestination()
    {
        hideShadow();
        shadowContainer.transform.position = (Vector3)FallDestination;

        // align particles impact at death object
        particlesImpact.transform.position = (Vector3)FallDestination;
    }


    void hideShadow()
    {
        shadowRenderer.material.SetFloat(anim_float_appear, 0);
    }


    #region METHODS
    public OisterObjectFall setupFall(Vector2 from)
    {
        // Example: ground hit at (4, 2) puts the landing point at (4, 1); with no ground hit it
        // becomes (0, -1).
        position = fetchFallData(from) + Vector2.down;
        deathObjectFallOrigin = from;
        deathObject.position = from;

        alignVFXAtDestination();

        if (!isMaterialized())
        {
            materialize();
        }

        return this;
    }

    public void fall()
    {
        // assert
        if (FallDestination.sqrMagnitude == 0)
        {
            Debug.LogError("can't fall, no destination");
            return;
        }

        if (deathAnimator != null)
        {
            deathAnimator.SetBool(anim_bool_falling, true);
        }

        particlesFall.Play();
        FmodWrapper.Wrapper.playEmitterSFX(getLocalEmitterContains("object_falling"), "");


        _falling = true;
    }
    #endregion

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        // The short-circuit means updateFall runs only while a fall is in progress.
        if (_falling && updateFall())
        {
            onGroundArrival();
        }
    }


    #region COLLIDER ENTER
    // callback
    void onGroundArrival()
    {
        _falling = false;

        hideShadow();
        // Stops the death object being passive on impact.
        deathObject?.passify(false);

        if (deathAnimator != null)
        {
            deathAnimator.SetBool(anim_bool_falling, false);
        }

        particlesImpact.Play();
        FmodWrapper.Wrapper.playEmitterSFX(getLocalEmitterContains("object_falling_impact"), "");
        FmodWrapper.Wrapper.stopSpecificEmitter(getLocalEmitterContains("object_falling"), "");

        if (despawnOnTouchGround)
        {
            dematerialize();
        }
    }
    #endregion
    bool updateFall()
    {
        float step = fallSpeed * Time.deltaTime;
        // MoveTowards never overshoots, so the exact equality check below is eventually met; at
        // speed 2 and a 0.02 s frame the object moves 0.04 per frame.
        deathObject.position = Vector2.MoveTowards((Vector2)deathObject.position, transform.position, step);

        // update position of the vfx at the death object
        particlesFall.transform.position = deathObject.transform.position;
        updateShadow();

        return (Vector2)deathObject.position == (Vector2)FallDestination;
    }

    void updateShadow()
    {
        if (FallDestination.sqrMagnitude == 0)
        {
            return;
        }

        // check how far the fall is
        if (Application.isPlaying)
        {
            // Example: origin y 10, landing y 0, object at y 7.5 gives progress 0.25 and appear
            // 0.5; the shadow is fully shown from halfway down.
            progressFall = Mathf.InverseLerp(deathObjectFallOrigin.y, FallDestination.y, deathObject.positionY);
            shadowRenderer.material.SetFloat(anim_float_appear, Mathf.Clamp01(progressFall * 2));
        }
        else
        {
            // Outside play mode the shadow is drawn at full width for previewing.
            progressFall = 1;
        }

        // override scaleX of the circle
        float scaleFactor = Mathf.Clamp01(progressFall * 2);
        Vector3 scale = shadowCircle.localScale;
        scale.x = scaleFactor;
        shadowCircle.localScale = scale;

        // override scaleY of the container
        scale = shadowContainer.localScale;
        // The container stretches over the remaining height plus the offset: at y 7.5 above
        // landing y 0 with offset 1, scale y is 8.5.
        scale.y = deathObject.positionY - FallDestination.y + shadowScaleOffset;
        shadowContainer.localScale = scale;
    }

    protected override void drawGizSelec()
    {
        base.drawGizSelec();

        if (FallDestination.sqrMagnitude != 0)
        {
            Debug.DrawLine(deathObject.position, FallDestination, Color.yellow);
        }
    }

    #region CONTEXT_MENU
    /// <summary>
    /// Editor preview: records the current origin, places the landing point under raycastOrigin and
    /// redraws the shadow.
    /// </summary>
    [ContextMenu("show fall data")]
    void cmShowFallData()
    {
        deathObjectFallOrigin = deathObject.position;
        Debug.Log("death object origin : " + deathObjectFallOrigin, this);

        position = fetchFallData(raycastOrigin.position);
        Debug.Log("theorical fall destination : " + FallDestination, this);

        updateShadow();
    }

    #endregion
}
