/*
 * Records the signed horizontal offset to the target on entry. During each physics step it drives
 * the horizontal mover to restore that offset. It moves at maxMotion while the drift is 0.4 or
 * more and sends zero motion otherwise.
 */
using UnityEngine;

public class MastaKeepRelativeXPosToTargetAI : MachinaState, IMastaTargeter
{
    private HorizontalMover mover;

    private TargetInformationGiver targetInfo;
    private float originRelativeXPos;

    public float maxMotion { get; set; } = 1f;
    public Transform target { get; set; }
    public Transform transform => brain.transform;

    public override void OnEnter()
    {
        base.OnEnter();

        // Both helpers are created on the first entry and reused afterwards. The mover is
        // re-initialised every time.
        if (targetInfo == null)
        {
            targetInfo = new TargetInformationGiver(this);
        }
        if (mover == null)
        {
            mover = new HorizontalMover(brain);
        }

        mover.Init();
        originRelativeXPos = targetInfo.SignedHorizontalDistanceFromRef();
    }

    public override void OnExit()
    {
        base.OnExit();

        // Stops the mover so no motion carries on after the state ends.
        mover.StopAll();
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        float currentRelativeXPos = targetInfo.SignedHorizontalDistanceFromRef();

        if (HasToMove(currentRelativeXPos))
        {
            // Moves in the -1 direction when the current offset exceeds the recorded one. For
            // example, origin 2 and current 2.5 give a sign of -1, so the motion is -maxMotion.
            float motionDir = HasToMoveLeft(currentRelativeXPos) ? -1 : 1;
            motionDir *= maxMotion;
            mover.MoveAccordingTo(motionDir);
        }
        else
        {
            mover.MoveAccordingTo(0);
        }
    }

    private bool HasToMove(float currentRelativeXPos)
    {
        return Mathf.Abs(currentRelativeXPos - originRelativeXPos) >= 0.4f;
    }

    private bool HasToMoveLeft(float currentRelativeXPos)
    {
        return Mathf.Sign(originRelativeXPos - currentRelativeXPos) == -1;
    }
}
