/*
 * Every fallInterval seconds, drops a death object straight down from the drop's position to
 * ground found by a raycast, then puts it back at the start. While no fall is running, a timer
 * counts frame time. Each update during a fall moves the death object at fallSpeed until it is
 * within 0.01 units of the hit point.
 */
using DalteLix.Factory;
using UnityEngine;

public class OisterLiquidDrop : OisterActor<BrainBase>
{
    public OisterDeath deathObject;
    private float _fallTimer;
    private bool _falling;
    private Vector2 _fallOrigin;
    private Vector2 _fallDestination;

    [Header("Auto Fall Settings")]
    public bool enableAutoFall = true;
    public float fallInterval = 3f;
    public float fallSpeed = 2f;
    [Header("Balancing")]
    public LayerMask groundDetection;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // The origin is set where the drop materializes; StartFall sets it again before each fall.
        _fallOrigin = transform.position;
        deathObject.activate();
        Bbox.setUsable(true);

    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        _falling = false;
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        // try to initiate fall
        if (!_falling && enableAutoFall)
        {
            _fallTimer += Time.deltaTime;
            if (_fallTimer >= fallInterval)
            {
                _fallTimer = 0;
                StartFall();
            }
        }
        
        // move drop during auto-fall
        if (_falling && UpdateFall())
        {
            OnGroundArrival();
        }
    }

    void StartFall()
    {
        _fallOrigin = transform.position;
        _fallDestination = FetchFallDestination(_fallOrigin);
        // A zero destination means no ground was found. The fall is skipped, and since the timer
        // was already reset, it waits a full interval before trying again.
        if (_fallDestination == Vector2.zero)
        {
            Debug.LogWarning("No valid ground detected.");
            return;
        }

        deathObject.position = _fallOrigin;
        _falling = true;
    }

    bool UpdateFall()
    {
        var stepDistance = fallSpeed * Time.deltaTime;
        deathObject.position = Vector2.MoveTowards(deathObject.position, _fallDestination, stepDistance);

        // At fallSpeed 2 and 60 frames per second each step covers about 0.033 units, so a 3-unit
        // fall takes about 90 frames.
        return Vector2.Distance(deathObject.position, _fallDestination) < 0.01f;
    }

    void OnGroundArrival()
    {
        _falling = false;
        deathObject.position = _fallOrigin;
    }

    Vector2 FetchFallDestination(Vector2 origin)
    {
        var hit = Physics2D.Raycast(
            origin: origin,
            direction: Vector2.down,
            distance: Mathf.Infinity,
            layerMask: groundDetection
        );

        if (hit.collider != null)
            return hit.point;
        else
        {
            Debug.LogWarning("Raycast could not find valid ground.");
            return Vector2.zero;
        }
    }

    
    protected override void ActOn(BrainBase brain)
    {
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}
