/*
 * Input state for aiming. Entering starts aiming, and the left stick steers the aim only when
 * tilted at least 0.85 of full range. Releasing the west pad button throws in the aimed direction
 * and returns to the default input state. Leaving stops aiming.
 */
using UnityEngine;

public class MastaAimingInput : MachinaState {

    KappaToAim kappaToAim;
    KappaToThrow kappaToThrow;

    /// <summary>
    /// Comparing against the squared magnitude avoids a square root.
    /// </summary>
    const float MIN_JOY_SQR_MAGNITUDE = 0.7225f; //0.85 * 0.85

    #region INIT

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToAim);
        InitAction(ref kappaToThrow, false);

        kappaToAim?.StartAiming();
    }

    public override void OnExit() {
        base.OnExit();

        kappaToAim?.StopAiming();
    }

    #endregion

    public override void OnJoyLeft(Vector2 value) {
        base.OnJoyLeft(value);

        if (value.sqrMagnitude >= MIN_JOY_SQR_MAGNITUDE) {
            kappaToAim?.AimIn(value);
        }
    }

    public override bool OnButtonUp(InputButtons buttonType) {
        if (base.OnButtonUp(buttonType)) { return true; }

        if (buttonType == InputButtons.PAD_WEST) {
            // Throws to the right when there is no aim action to give a direction.
            kappaToThrow?.Throw(kappaToAim?.GetAimingDirection() ?? Vector2.right);

            this.SetControllerState<MastaDefaultInput>();

            return true;
        }

        return false;
    }

}
