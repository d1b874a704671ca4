using UnityEngine;

/// <summary>
/// Drip hazard that falls straight down to the ground found by a downward raycast and
/// dematerializes on landing; only BrainCritterTiny targets are accepted.
/// </summary>
public class OisterDripping : OisterActor<BrainBase>
{
   [Header("Fall Settings")]
    public float fallSpeed = 3f;
    
        [Header("features")]
    public bool canKill = true;
    public LayerMask groundDetection; // The layer(s) considered as ground

    private bool isFalling = false;
    private Vector2 originPos;
    private Vector2 fallDestination;


    protected override void build()
    {
        base.build();
        // Recorded once at build time; nothing in this class moves the drip back here.
        originPos = transform.position;
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Targets gathered before this point are dropped so only contacts made during the new fall
        // count.
        clearTargets();
        // Each materialize starts a new fall from the current position, not from originPos.
        StartFall();
    }
    
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // Stopping the fall here keeps oisterUpdate from moving a dematerialized drip.
        clearTargets();
        isFalling = false;
    }

    

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (!isFalling) return;

        // UpdateFall reports arrival within 0.01 units, so landing is handled on the frame that
        // gets that close.
        if (UpdateFall())
        {
            OnGroundArrival();
        }
    }


    /// <summary>
    /// Determines the destination by casting a ray downward from the start position.
    /// Uses the specified layer detection so the drip only falls to "valid" ground.
    /// </summary>
    private void StartFall()
    {
        // Perform a raycast downward from the drip's position.
        fallDestination = FetchFallDestination(transform.position, (int)groundDetection);

        // If no valid ground was detected, do nothing.
        if (fallDestination == Vector2.zero)
        {
            Debug.LogWarning("No valid ground detected.");
            return;
        }
        isFalling = true;
    }


    /// <summary>
    /// Moves the drip towards the target position.
    /// Returns true if the drip has reached (or is extremely close to) its destination.
    /// </summary>
    private bool UpdateFall()
    {
        // Calculate how far to move this frame.
        float step = fallSpeed * Time.deltaTime;
        // MoveTowards never overshoots: with fallSpeed 3 at 60 fps the step is 0.05 units, and the
        // last step is clipped to the remaining distance.
        transform.position = Vector2.MoveTowards(transform.position, fallDestination, step);

        // Check if the drip is close enough to its destination.
        return Vector2.Distance(transform.position, fallDestination) < 0.01f;
    }

    /// <summary>
    /// Called when the drip lands on the ground.
    /// Dematerializes the drip.
    /// </summary>
    private void OnGroundArrival()
    {
        isFalling = false;
        dematerialize();
    }

    /// <summary>
    /// Static helper method to compute the place where the drip should land.
    /// It casts a ray from the passed origin downward using the given layer mask.
    /// </summary>
    /// <param name="origin">Starting position for the drip (for example, its spawn point).</param>
    /// <param name="groundDetection">The detection layer(s) checked by the raycast.</param>
    /// <returns>The landing position for the drip, or Vector2.zero if no ground is found.</returns>
    public static Vector2 FetchFallDestination(Vector2 origin, int groundDetection)
    {
        // Cast a ray downward (Vector2.down represents the downward-pointing direction).
        // In a 2D setup, Physics2D.Raycast is used, passing in the origin, direction,
        // an infinite length to ensure reaching any collider below, and the target layer mask.
        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, Mathf.Infinity, groundDetection);

        // If something was hit, the hit point indicates the ground's surface.
        if (hit.collider != null)
        {
            // Vector2.zero doubles as the "no ground" marker, so ground hit exactly at the world
            // origin is treated as no ground.
            return hit.point;
        }
        else
        {
            // If nothing is detected, log a warning and return a zero vector.
            Debug.LogWarning("Raycast could not find valid ground.");
            return Vector2.zero;
        }
    }


    protected override bool CanActOn(BrainBase brain)
    {        
        var brainTiny = brain as BrainCritterTiny;
        return brainTiny != null;
    }

    protected override void ActOn(BrainBase brain)
    {

    } 

    /// <summary>
    /// Every target is handled once on entry and then forgotten, so the drip reacts to each contact
    /// a single time.
    /// </summary>
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        var umbrellaCapacity = brain.GetConcreteCapacityOfType<KappaToUseUmbrella2>();

        if (umbrellaCapacity != null)
        {
            bool isDeployed = umbrellaCapacity.UmbrellaIsDeployed();
            // Exact vector equality, so only an umbrella pointing exactly up blocks the drip.
            bool isFacingUp = umbrellaCapacity.GetUmbrellaDirection() == Vector2.up;

            if (isDeployed && isFacingUp)
            {
                // After dematerializing, isMaterialized() below is false, so a blocking umbrella
                // also prevents the kill.
                onInterrupted();
            }
        }


        if (isMaterialized() && canKill){
            onTouchedSomeone(brain);
        }
        // Forgetting the target means staying inside the area triggers nothing more.
        Forget(brain);
    }

    void onInterrupted(){
        dematerialize();
    }

    void onTouchedSomeone(BrainBase brain){
        if(!canKill){
            return;
        }
        BrainUtility.Kill(brain);
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);
    }
}
