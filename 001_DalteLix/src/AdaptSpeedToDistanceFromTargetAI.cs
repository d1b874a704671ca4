/*
 * Scales the brain's horizontal speed factor with its horizontal distance from the target, then
 * multiplies it by a slow cosine wobble so the speed pulses. OnEnter creates the mover lazily,
 * resets it, and picks a random phase and wobble rate. Each fixed step advances the phase and
 * pushes the product to the mover, and OnExit puts the factor back to 1.
 */
using UnityEngine;

public class AdaptSpeedToDistanceFromTargetAI : MachinaState, IMastaTargeter {

    public float maxSpeedFactor { get; set; }
    public float minFactorDistance { get; set; }
    public float maxFactorDistance { get; set; }
    public Transform target { get; set; }
    public Transform transform => _transform;

    Transform _transform;
    HorizontalMover mover;

    TargetInformationGiver targetInfo;

    #region INIT

    public AdaptSpeedToDistanceFromTargetAI() {
        maxSpeedFactor = 3f;
        minFactorDistance = 3f;
        maxFactorDistance = 15f;

        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter() {
        base.OnEnter();

        if (_transform == null) { _transform = brainTransform; }
        if (mover == null) { mover = new HorizontalMover(brain); }

        mover.Init();

        x = Random.value * 2 * Mathf.PI;
        speed = Random.Range(1.2f, 1.3f);
    }
    public override void OnExit() {
        base.OnExit();

        mover.SetSpeedFactor(1f);
    }

    #endregion

    float x;
    float speed;
    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        // InverseLerp clamps to 0..1: with the defaults, 3 units or less gives 0, 15 or more gives
        // 1, and 9 gives 0.5.
        float targetDistFactor = Mathf.InverseLerp(minFactorDistance, maxFactorDistance, targetInfo.HorizontalDistanceFromRef());

        x += fdt * speed;

        // Lerp from 1 to maxSpeedFactor, so with the default 3 a target 9 units away gives 2,
        // which the wobble then multiplies.
        mover.SetSpeedFactor(Mathf.Lerp(1f, maxSpeedFactor, targetDistFactor) * ComputeDimmerFactor(x));
    }

    /// <summary>
    /// The result ranges from 0.7 (cos = 1) to 1.0 (cos = -1); for example x = 0 gives 1 - (2 * 0.5
    /// * 0.3) = 0.7.
    /// </summary>
    float ComputeDimmerFactor(float x) {
        return 1f - ((Mathf.Cos(x) + 1f) * 0.5f * 0.3f);
    }

}
