/*
 * Follows a path toward a target with elevation suppliers turned off. Control goes back to
 * MastaEnhancedFollowTargetAI when the destination is reached, or as soon as the target is within
 * 2 units vertically. The vertical test runs before the base fixed update, so no path step is
 * taken on the frame that hands control back.
 */
using UnityEngine;

public class MastaFollowPathToReachTargetAI : MastaAbstractFollowPathAI, IMastaTargeter {
    private Transform _transform;
    private TargetInformationGiver targetInfo;
    public Transform target { get; set; }
    public Transform transform {
        get {
            return this._transform;
        }
    }

    public MastaFollowPathToReachTargetAI() : base() {
        this.targetInfo = new TargetInformationGiver(this);
        this.SetUseOfElevationSuppliersActive(false);
    }

    public override void OnEnter() {
        base.OnEnter();
        // Set on first entry only and kept for later entries, because targetInfo reads it through
        // the IMastaTargeter interface.
        if(this._transform is null) this._transform = brainTransform;
    }

    protected override void OnDestinationReached() {
        base.OnDestinationReached();
        this.GoBackToFollow();
    }

    public override void FixedUpdateMasta(float fdt) {
        //déterminé avant d'entrer dans le sous-état, puisque ça modifie la méthode appelée après
        if (this.targetInfo.IsVerticallyNear()) {
            this.GoBackToFollow();
            return;
        }
        base.FixedUpdateMasta(fdt);
    }

    private void GoBackToFollow() {
        this.SetControllerState<MastaEnhancedFollowTargetAI>();
    }
}
