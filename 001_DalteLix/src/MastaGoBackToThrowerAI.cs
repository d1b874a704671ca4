/*
 * Flies the brain back to the thrower's visual center in kinematic free navigation while it
 * rotates. The heading turns gradually from startDirection toward the thrower, and turns faster at
 * close range. Within 0.6 units the thrower's boomerang capacity grabs it back, and no move is
 * sent that step. OnExit deactivates free navigation and stops the rotation.
 */
using UnityEngine;

public class MastaGoBackToThrowerAI : MachinaState {
    private KappaToNavigateFreely kappaToNavigateFreely;
    private KappaToRotate kappaToRotate;
    private Vector2 throwerCenter;
    private Vector2 direction;

    public BrainBase thrower { get; set; }
    public Vector2 startDirection { get; set; }
    public float speed { get; set; }

    public override void OnEnter() {
        base.OnEnter();
        this.InitAction(ref kappaToNavigateFreely);
        this.InitAction(ref kappaToRotate);
        // The thrower's visual center is read once on entry and added to the thrower position each
        // step.
        this.throwerCenter = this.thrower.GetConcreteCapacityOfType<KappaVisualInfo>().center;
        this.kappaToNavigateFreely?.ActivateFreeNavigationMode(false, KappaToNavigateFreely.CollisionMode.Kinematic);
        this.kappaToRotate?.RotateAt(4);
        this.direction = this.startDirection;
    }

    public override void OnExit() {
        base.OnExit();
        this.kappaToNavigateFreely?.DeactivateFreeNavigationMode();
        this.kappaToRotate?.Stop();
    }

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);
        var distanceFromThrower = Vector2.Distance(this.brainTransform.position, this.ThrowerCenterPosition());

        if (distanceFromThrower < 0.6f) {
            var toThrowBoomerang = this.thrower.GetCapacityOfType<KappaToThrowBoomerang>();
            toThrowBoomerang.GrabBack();
            return;
        }

        var directionToGo = this.ThrowerCenterPosition() - (Vector2)this.brainTransform.position;
        directionToGo.Normalize();
        // The direction vector moves by at most turn rate × fdt, so the heading bends instead of
        // snapping, and it can be shorter than unit length mid-turn.
        this.direction = Vector2.MoveTowards(this.direction, directionToGo, this.ComputeAlignementSpeed(distanceFromThrower) * fdt);
        this.kappaToNavigateFreely?.MoveInDirection(this.direction, this.speed);
    }

    private Vector2 ThrowerCenterPosition() {
        return this.thrower.position + this.throwerCenter;
    }

    private float ComputeAlignementSpeed(float distanceFromThrower) {
        // The turn rate is 30 at 1 unit or closer and 5 at 20 or more; at 10.5 units InverseLerp
        // gives 0.5, so the rate is 17.5.
        return Mathf.Lerp(30, 5, Mathf.InverseLerp(1, 20, distanceFromThrower));
    }
}
