/*
 * Walks the brain toward a wheel at double speed for `delay` seconds, then stops walking and
 * places it in the wheel at the given position and end angle. A cancellable UniTask delay drives
 * that switch, and UpdateMasta steers only while movingToTarget is set. OnExit cancels the pending
 * delay, resets the speed and leaves the wheel.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;

public class MastaDoWheelAI : MachinaStateComposite {

    private KappaToMove kappaToMove;
    private KappaToDoTheWheel kappaToDoTheWheel;
    private bool movingToTarget;
    private CancellationTokenSource cts;

    public float delay { get; set; }
    /// <summary>
    /// Transformation de la roue à occuper
    /// </summary>
    public Transform wheel { get; set; }
    /// <summary>
    /// Emplacement de la roue à occuper
    /// </summary>
    public Vector2 positionInTheWheel { get; set; }
    /// <summary>
    /// Angle visé pour la fin de la rotation
    /// </summary>
    public float angle { get; set; }

    public MastaDoWheelAI() {
        this.AddSubState(new ResetAll());
    }

    public override void OnEnter() {
        base.OnEnter();
        this.InitAction(ref kappaToDoTheWheel);
        this.InitAction(ref kappaToMove);
        this.kappaToMove?.SetSpeedFactor(2);
        this.DelayTakePositionInTheWheel().Forget();
    }

    private async UniTaskVoid DelayTakePositionInTheWheel() {
        movingToTarget = true;
        cts = new CancellationTokenSource();
        // Seconds are converted to milliseconds, so 1.5 becomes 1500. If OnExit cancels the token,
        // the await throws and the placement steps below never run.
        await UniTask.Delay((int)(this.delay * 1000f), cancellationToken: cts.Token);
        movingToTarget = false;
        this.kappaToMove?.SetSpeedFactor(1);
        this.kappaToMove?.Stop();
        this.Deactivate(kappaToMove);
        this.kappaToDoTheWheel?.TakePositionInTheWheel(this.wheel, this.positionInTheWheel, this.angle);
    }

    public override void OnExit() {
        base.OnExit();
        this.cts?.Cancel();
        this.cts?.Dispose();
        this.kappaToMove?.SetSpeedFactor(1);
        this.kappaToMove?.Stop();
        this.kappaToDoTheWheel?.LeaveWheel();
    }

    public override void UpdateMasta(float dt) {
        // True only during the delay, so once the brain is placed in the wheel no move commands
        // are sent.
        if (!movingToTarget) return;

        var horizontalDistrance = this.wheel.position.x - this.brainTransform.position.x;

        // New move commands of ±1 are sent only beyond 8 units horizontally; within that range
        // none are issued.
        if (Mathf.Abs(horizontalDistrance) > 8) {
            this.kappaToMove?.MoveAccordingTo(Mathf.Sign(horizontalDistrance));
        }
    }
}
