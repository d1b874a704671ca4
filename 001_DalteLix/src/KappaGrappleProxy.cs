/*
 * Throws a grapple hook from the grapple point to a target and reels it back. The hook's position
 * is interpolated by an AnimationController coroutine, and a VerletRope drawn through a
 * LineRenderer spans from the grapple to the hook. ThrowOn and Retrieve both go through Animate,
 * which restarts the coroutine. updateKappa moves the hook, draws the rope and fires the
 * completion callback once. updateFixedKappa pins the hook to the target once the throw has
 * finished and steps the rope physics. VerletRopeParameters carries the rope's size, gravity,
 * segment length and constraint iterations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KappaGrappleProxy : KappaProxy, IKappaChronide
{
    [SerializeField] private LineRenderer lineRenderer;
    /// <summary>
    /// parameters holds the grappler balancing data read in Init, which supplies the rope settings
    /// and the travel time.
    /// </summary>
    [SerializeField] private Transform hook; private DataJobGrappler parameters;

    [SerializeField] private Transform grapple;
    [SerializeField] private GameObject[] v1GameObjects;
    [SerializeField] private GameObject[] v2GameObjects;

    public Transform pivot => grapple;

    private Transform target;
    private VerletRope rope;
    private AnimationController animController;

    private Vector2 lerpOrigin;
    private Transform lerpTarget;
    private bool playing;
    private Action uponReaching;
    private KappaEmitterBridge emitter;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobGrappler>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();

        lineRenderer.enabled = false;
        // The rope binds grapple and hook as its fixed ends, so it must be built before the hook
        // is moved.
        rope = CreateRope();
        // Unparenting lets the hook stay at world positions set by the animation, independent of
        // the kappa's movement.
        hook.SetParent(null);
        animController = new AnimationController(parameters.timeToReachTarget);
    }

    public void UnlockV2()
    {
        foreach (var go in v1GameObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in v2GameObjects)
        {
            go.SetActive(true);
        }
    }

    public void SetTimeScale(float value, float variationRate)
    {
        // Only the value is forwarded to the animation controller; the rope simulation is
        // unaffected.
        animController?.SetTimeScale(value);
    }

    private VerletRope CreateRope()
    {
        var linifiedParameters = new VerletRopeParameters(parameters.minRopeSize, parameters.ropeGravity, parameters.ropeSegmentLength, parameters.ropeIterationsPerFrame);
        return VerletRope.AttachedRope(lineRenderer, linifiedParameters, grapple, hook);
    }


    public void ThrowOn(Transform target, Action uponReaching = null)
    {
        this.target = target;
        hook.position = grapple.position;
        // The rope is resized to the current distance before the line is shown, so the first frame
        // starts from a freshly laid-out rope.
        RefreshRopeSize();
        lineRenderer.enabled = true;
        emitter?.playLocalSfx("grappleShot");
        this.uponReaching = uponReaching;
        Animate(true);
    }

    public void RefreshRopeSize()
    {
        var distance = Vector2.Distance(grapple.position, target.position);
        // Example: a target 5 units away gives a rope size of 3, and with a 0.5 segment length
        // SetSize builds floor(3 / 0.5) = 6 segments.
        SetRopeSize(distance * 0.6f);
    }

    private void SetRopeSize(float size)
    {
        rope.SetSize(size);
    }

    [ContextMenu("retrieve")]
    public void Retrieve()
    {
        // Clearing target makes IsDeployed depend only on playing, so the rope stops updating once
        // the reel-in ends.
        target = null;
        // Any pending throw callback is replaced, so the line is hidden when the hook arrives
        // back.
        uponReaching = () => lineRenderer.enabled = false;
        Animate(false);
    }

    public override void dematerialize()
    {
        base.dematerialize();
        Retrieve();
        lineRenderer.enabled = false;
    }

    private void Animate(bool forward)
    {
        // Stopping the running coroutine lets a new throw or retrieve interrupt one still in
        // flight.
        StopAllCoroutines();

        if (forward)
        {
            hook.position = grapple.position;
        }

        // The origin is fixed at the start, but lerpTarget is a Transform read every frame, so a
        // moving target or grapple is followed.
        lerpOrigin = hook.position;
        lerpTarget = forward ? target : grapple;
        animController.SetDuration(parameters.timeToReachTarget);
        playing = true;

        StartCoroutine(animController.StartAnimation());
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        if (playing)
        {
            // The flag is refreshed before moving, so the frame on which the animation ends still
            // places the hook and draws the rope.
            playing = animController.IsPlaying();
            hook.position = Vector2.Lerp(lerpOrigin, lerpTarget.position, animController.progress);
            rope.Draw();

            if (animController.Done())
            {
                // The callback is cleared right after it runs, so it fires only once per throw or
                // retrieve.
                uponReaching?.Invoke();
                uponReaching = null;
            }
        }
        else if (IsDeployed())
        {
            rope.Draw();
        }
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);

        if (!IsDeployed()) { return; }
        // Here IsDeployed implies target is set, so after arrival the hook sticks to the target
        // each physics step.
        if (!playing) { hook.position = target.position; }

        rope.FixedUpdate(fixedDeltaTime);
    }

    private bool IsDeployed() => target != null || playing;
}

/// <summary>
/// Simulates a 2D rope with Verlet integration: each segment stores its current and previous
/// positions, and the difference acts as velocity. Each fixed step integrates the points, then pins
/// the ends to their transforms and repeatedly pulls neighboring points back to the rest segment
/// length. A null endPoint leaves the far end free.
/// </summary>
public class VerletRope
{
    private struct RopeSegment
    {
        public Vector2 currentPos;
        public Vector2 oldPos;

        public RopeSegment(Vector2 pos)
        {
            currentPos = pos;
            oldPos = pos;
        }
    }

    private LineRenderer lineRenderer;
    private List<RopeSegment> segments;
    private Transform startPoint;
    private Transform endPoint;
    private VerletRopeParameters parameters; // Private field to store parameters

    /// <summary>
    /// A hanging rope has only a start point, so its last segment is never pinned.
    /// </summary>
    public static VerletRope HangingRope(LineRenderer renderer, VerletRopeParameters parameters, Transform hangingPoint)
    {
        return new VerletRope(renderer, parameters, hangingPoint, null);
    }

    public static VerletRope AttachedRope(LineRenderer renderer, VerletRopeParameters parameters, Transform firstFixationPoint, Transform secondFixationPoint)
    {
        return new VerletRope(renderer, parameters, firstFixationPoint, secondFixationPoint);
    }

    private VerletRope(LineRenderer lineRenderer, VerletRopeParameters parameters, Transform startPoint, Transform endPoint)
    {
        this.lineRenderer = lineRenderer;
        this.parameters = parameters;
        this.startPoint = startPoint;
        this.endPoint = endPoint;

        this.segments = new List<RopeSegment>();

        SetSize(this.parameters.size);
    }

    public void SetSize(float value)
    {
        // The rope size is divided into whole segments, e.g. size 3 with length 0.35 gives
        // floor(8.57) = 8 segments.
        int segmentCount = Mathf.FloorToInt(value / parameters.segmentLength);
        segments.Clear();

        // Without an end point the direction is zero, so every segment starts stacked on the start
        // point.
        var direction = endPoint == null ? Vector2.zero : (Vector2)(endPoint.position - startPoint.position);
        // Initial spacing spans the current start-to-end distance, not the rest length, so 8
        // segments over 4 units start 4/7 apart and are pulled toward the rest length by
        // Constrain.
        float segmentLength = direction.magnitude / (segmentCount - 1);

        Vector3 normDirection = direction.normalized;

        for (int i = 0; i < segmentCount; i++)
        {
            segments.Add(new RopeSegment(startPoint.position + normDirection * segmentLength * i));
        }
    }

    /// <summary>
    /// After detaching, the last segment is no longer pinned and Constrain splits corrections on
    /// the final pair as well.
    /// </summary>
    public void Detach()
    {
        this.endPoint = null;
    }

    public void Draw()
    {
        // The line renderer's point count is reset each draw to match the segment list, which
        // SetSize may have rebuilt.
        var ropePositions = new Vector3[segments.Count];

        for (int i = 0; i < segments.Count; i++)
        {
            ropePositions[i] = segments[i].currentPos;
        }

        lineRenderer.positionCount = ropePositions.Length;
        lineRenderer.SetPositions(ropePositions);
    }

    public void FixedUpdate(float fdt)
    {
        Simulate(fdt);
        ApplyConstraints();
    }

    private void Simulate(float fdt)
    {
        for (int i = 0; i < segments.Count; i++)
        {
            var segment = segments[i];

            // Calculate and apply velocity
            Vector2 velocity = segment.currentPos - segment.oldPos;
            segment.oldPos = segment.currentPos;
            segment.currentPos += velocity;

            // Apply gravity (consider scaling for consistent behavior across varying deltaTime)
            segment.currentPos += Vector2.down * parameters.gravity * fdt; // Scale by deltaTime for frame-rate independence

            // Assign the modified struct back into the list
            segments[i] = segment;
        }
    }

    private void ApplyConstraints()
    {
        // Pinning happens once before the iterations. Constrain leaves the first and last points
        // in place, so the pins hold through every pass.
        SetFirstAndLastSegmentPosition();

        // More iterations make the rope stiffer. Only one pass leaves it stretchy.
        for (int i = 0; i < parameters.iterationsPerFrame; i++)
        {
            Constrain();
        }
    }

    private void Constrain()
    {
        for (int i = 0; i < segments.Count - 1; i++)
        {
            var firstSegment = segments[i];
            var secondSegment = segments[i + 1];

            Vector2 delta = firstSegment.currentPos - secondSegment.currentPos;
            // The excess over the rest length sets how far the points move, e.g. points 0.5 apart
            // with rest 0.35 give a correction of 0.15 along the line between them; a negative
            // value pushes them apart.
            float distance = delta.magnitude - parameters.segmentLength;
            Vector2 correction = delta.normalized * distance;

            // Move only the second segment when the first one is pinned to the start point
            if (i == 0)
            {
                secondSegment.currentPos += correction;
                segments[i + 1] = secondSegment;
            }
            // Move only the first segment if the second is the last one and is attached to a fixed point
            else if (i == segments.Count - 2 && endPoint != null)
            {
                firstSegment.currentPos -= correction;
                segments[i] = firstSegment;
            }
            // Distribute correction otherwise
            else
            {
                correction *= 0.5f; // Distribute correction between both segments

                firstSegment.currentPos -= correction;
                segments[i] = firstSegment;

                secondSegment.currentPos += correction;
                segments[i + 1] = secondSegment;
            }
        }
    }

    private void SetFirstAndLastSegmentPosition()
    {
        // An empty rope, from a size smaller than one segment, has nothing to pin.
        if (segments.Count == 0)
        {
            return;
        }

        var firstSegment = segments[0];
        firstSegment.currentPos = startPoint.position;
        segments[0] = firstSegment;

        if (endPoint != null)
        {
            var lastSegment = segments[segments.Count - 1];
            lastSegment.currentPos = endPoint.position;
            segments[segments.Count - 1] = lastSegment;
        }
    }
}

public struct VerletRopeParameters
{
    /// <summary>
    /// Only the constructor uses it, for the initial layout; later sizes come from SetSize.
    /// </summary>
    public float size; // optional
    public float gravity;
    public float segmentLength;
    public int iterationsPerFrame;

    /// <summary>
    /// Convenience overload that fills in default gravity 3, segment length 0.35 and 25 constraint
    /// iterations.
    /// </summary>
    public VerletRopeParameters(float size)
    : this(size, 3.0f, 0.35f, 25)
    { }

    public VerletRopeParameters(float size, float gravity, float segmentLength, int iterationsPerFrame)
    {
        this.size = size;
        this.gravity = gravity;
        this.segmentLength = segmentLength;
        this.iterationsPerFrame = iterationsPerFrame;
    }
}
