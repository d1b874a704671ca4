/*
 * Input state for a brain carried by two others. The left stick chooses which carrier to drive,
 * freezing that carrier's own controller and moving it at half speed. The east pad button asks to
 * be dropped. On entering, the carriers are registered in slots 0 and 1. On leaving, both are
 * unfrozen and the brain is dropped. Both carriers must be set before entering.
 */
using UnityEngine;

public class MastaBeingCarriedInput : MachinaStateComposite {

    public BrainBase rightCarrier { get; set; }
    public BrainBase leftCarrier { get; set; }

    KappaToBeCarried kappaToBeCarried;
    KappaToMove carrierKappaToMove;

    public MastaBeingCarriedInput() {
        AddSubState(new InteractionInput());
    }

    #region INIT

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToBeCarried);
        kappaToBeCarried?.SetCarrier(0, rightCarrier);
        kappaToBeCarried?.SetCarrier(1, leftCarrier);
    }
    public override void OnExit() {
        base.OnExit();

        UnControl(rightCarrier);
        UnControl(leftCarrier);

        kappaToBeCarried?.BeDropped();
        // Cleared so the next entry starts with no carrier being driven.
        carrierKappaToMove = null;
    }

    #endregion

    public override bool OnButtonDown(InputButtons buttonType) {
        if (base.OnButtonDown(buttonType)) { return true; }

        if (buttonType == InputButtons.PAD_EAST) {
            // Only a successful drop switches to the dummy AI, but the button is consumed either
            // way.
            bool dropped = kappaToBeCarried?.BeDropped() ?? false;
            if (dropped) {
                this.SetControllerState<MastaDummyAI>();
            }
            return true;
        }
        return false;
    }

    public override void OnHorizontalJoyLeft(float value) {
        base.OnHorizontalJoyLeft(value);

        // A zero input keeps whichever carrier was chosen last.
        if (value != 0f) {
            ModifyCarrierToControl(Mathf.Sign(value) == 1f);
        }
        // Input is reduced to -1, 0 or 1 and then halved, so the carrier moves at a fixed 0.5
        // whatever the tilt; for example, 0.3 becomes 0.5 to the right.
        value = value == 0f ? 0f : Mathf.Sign(value);
        carrierKappaToMove?.MoveAccordingTo(value * 0.5f);
    }

    void ModifyCarrierToControl(bool rightOne) {
        // Does nothing when the chosen side already drives, so the current carrier is not stopped
        // every frame.
        if (IsCarrier(rightOne)) { return; }

        //stop previous carrier from moving
        carrierKappaToMove?.Stop();
        Control(rightOne ? rightCarrier : leftCarrier);
        UnControl(rightOne ? leftCarrier : rightCarrier);
    }

    bool IsCarrier(bool rightOne) {
        // Compares capacity instances by reference; a null carrierKappaToMove matches neither
        // carrier once each has a move capacity.
        return carrierKappaToMove == (rightOne ? rightCarrier.GetConcreteCapacityOfType<KappaToMove>() : leftCarrier.GetConcreteCapacityOfType<KappaToMove>());
    }

    void Control(BrainBase carrier) {
        carrierKappaToMove = carrier.GetConcreteCapacityOfType<KappaToMove>();
        carrier.controller.freeze(carrier.controller);
    }
    void UnControl(BrainBase carrier) {
        carrier.controller.unfreeze(carrier.controller);
    }

}
