/*
 * Steers the brain horizontally toward the target by feeding a signed motion value to the
 * horizontal mover. While farther than distanceFromTargetToReach, it accelerates toward walk (0.5)
 * or run (1), both capped by maxMotion. While the target keeps moving after arrival, it eases
 * toward 0.5. Otherwise it halts and raises onDestinationReached once per arrival. The ResetAll
 * and BreathHolding sub-states run alongside, and leaving stops the mover and restores its
 * defaults.
 */
using UnityEngine;

public class MoveHorizontallyToTargetAI : MachinaStateComposite, IMastaTargeter {
    public event System.Action onDestinationReached;

    public float maxMotion { get; set; }
    public float distanceFromTargetToReach { get; set; }
    public float distanceFromWhichToRun { get; set; }
    public bool stopEvenIfTargetStillMoving { get; set; }
    /// <summary>
    /// Write-only; the value goes straight to the ResetAll sub-state and decides whether entering
    /// closes the umbrella.
    /// </summary>
    public bool resetUmbrella {
        set { resetAllSubState.includeUmbrella = value; }
    }
    public Transform target { get; set; }
    public Transform transform => _transform;

    Transform _transform;
    ResetAll resetAllSubState;
    HorizontalMover mover;

    float motion;
    bool stopped;
    bool atDestination;

    TargetInformationGiver targetInfo;

    const float ACCELERATION = 5f;
    const float DECELERATION = 1f;

    #region INIT

    public MoveHorizontallyToTargetAI() {
        maxMotion = 1f;
        distanceFromTargetToReach = 1.33f;
        distanceFromWhichToRun = 3f;
        stopEvenIfTargetStillMoving = false;

        targetInfo = new TargetInformationGiver(this);

        AddSubState(resetAllSubState = new ResetAll());
        AddSubState(new BreathHolding());
    }

    public override void OnEnter() {
        base.OnEnter();

        if (_transform == null) { _transform = brainTransform; }
        if (mover == null) { mover = new HorizontalMover(brain); }

        mover.Init();

        ResetMotion();
        atDestination = false;
        // Starting as stopped means a moving target cannot trigger the slow-down branch before the
        // brain has moved once.
        stopped = true;
    }

    public override void OnExit() {
        base.OnExit();

        mover.StopAll();
        mover.ResetToDefault();
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        // Without a target the mover is not ticked at all.
        if (target == null) { return; }

        mover.FixedUpdate(fdt);
        HandleHorizontalMovement(fdt);
    }

    void HandleHorizontalMovement(float fdt) {
        bool hasTargetMoved = targetInfo.HasHorizontallyMovedSinceLastCheck();
        if (HasToMove(targetInfo.HorizontalDistanceFromRef())) {
            // Abs is taken because motion keeps its sign from the last step, and the direction is
            // reapplied just below. Speed is chosen from the full distance, while whether to move
            // uses only the horizontal distance. Example with the defaults: a distance of 4 aims
            // for 1, and from 0.5 at 5 per second it gets there in 0.1 s.
            motion = Mathf.MoveTowards(Mathf.Abs(motion), ComputeMotionUsing(targetInfo.DistanceFromRef()), ACCELERATION * fdt);

            if (targetInfo.IsOnTheLeft()) {
                motion *= -1f;
            }

            mover.MoveAccordingTo(motion);

            stopped = false;
            atDestination = false;
        } else if (hasTargetMoved && !stopEvenIfTargetStillMoving && !stopped) {
            //slow down a little so that the position in X reached by the Masta is not too brutal
            motion = Mathf.MoveTowards(Mathf.Abs(motion), 0.5f, DECELERATION * fdt);

            // At this point |motion| has been eased toward 0.5 at 1 per second (from 1 that takes
            // 0.5 s), and the sign is restored from the target's side.
            if (targetInfo.IsOnTheLeft()) {
                motion *= -1f;
            }

            mover.MoveAccordingTo(motion);
            atDestination = false;
        } else {
            ResetMotion();
            mover.MoveAccordingTo(0f);
            stopped = true;
            // atDestination latches so the event fires once per arrival; both moving branches
            // clear it.
            if (!atDestination) {
                onDestinationReached?.Invoke();
                atDestination = true;
            }
        }
    }
    bool HasToMove(float distanceFromTarget) {
        return distanceFromTarget > distanceFromTargetToReach;
    }

    float ComputeMotionUsing(float distanceFromTarget) {
        return Mathf.Min(HasToRun(distanceFromTarget) ? 1f : 0.5f, maxMotion);
    }
    bool HasToRun(float distanceFromTarget) {
        return distanceFromTarget >= distanceFromWhichToRun;
    }

    public void ResetMotion() {
        // The reset value is walking speed 0.5, not 0, so each new approach starts at walking
        // pace.
        motion = 0.5f;
    }

}
