/*
 * Moves horizontally toward the target with auto-jump. Once within 0.7 horizontally, it switches
 * to MastaSynchronizedSnapedAI, passing along both the target and the appearance.
 */
using UnityEngine;

public class MastaTransitToSynchronizedSnapAI : MachinaStateComposite, IMastaTargeter
{
    private readonly MoveHorizontallyToTargetAI moveToTarget;

    private TargetInformationGiver targetInfo;

    private const float DISTANCE_FROM_WHICH_TO_SNAP = 0.7f;

    public Transform target { get; set; }
    public WrapperAppearance targetAppearance { get; set; }
    public Transform transform => brain.transform;

    public MastaTransitToSynchronizedSnapAI()
    {
        moveToTarget = new MoveHorizontallyToTargetAI();
        // The move sub-state stops within 0.5, which is inside the 0.7 snap range.
        moveToTarget.distanceFromTargetToReach = 0.5f;
        AddSubState(moveToTarget);

        AddSubState(new AutoJumpAI());
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (targetInfo == null)
        {
            targetInfo = new TargetInformationGiver(this);
        }

        moveToTarget.target = target;
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        // Only horizontal distance is checked; the vertical gap is ignored.
        if (targetInfo.IsHorizontallyAt(DISTANCE_FROM_WHICH_TO_SNAP))
        {
            Snap();
        }
    }

    private void Snap()
    {
        var state = this.GetControllerStateOfType<MastaSynchronizedSnapedAI>();
        state.target = target;
        state.targetAppearance = targetAppearance;
        SetControllerState(state);
    }
}
