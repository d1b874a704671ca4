/*
 * A jump point that offers elevation to AI agents. When materialized it registers as an elevation
 * supplier with TinyFacebook. It reports how high a brain could reach by jumping from here, and it
 * switches an AI controller into its jump-to-target state.
 */
using DalteLix.Newton;
using UnityEngine;

public class OisterJumpPoint : OisterBase, IOisterElevationSupplier
{
    public BoundingBoxBounds bbox;
    public bool doubleJump;

    public Vector2 BottomPosition => transform.position;

    public Bounds Bounds => bbox.bbWorld;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<IOisterElevationSupplier>(this);
    }

    /// <summary>
    /// Takes the peak height of the first jump force, using the proxy's mass, drag and scaled
    /// gravity. It adds the second jump's peak when doubleJump is set and a second force exists,
    /// then offsets the total by this point's y.
    /// </summary>
    public float ComputeReachableHeightFor(BrainBase brain)
    {
        DataBasicMovement data = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
        KappaRigidbody2DProxy rb2Dproxy = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        float gravity = Physics2D.gravity.y * rb2Dproxy.GetDefaultGravityScale();
        float height = Newton.MotionMaxHeight(gravity, data.GetJumpForceAt(0).y / rb2Dproxy.GetMass(), rb2Dproxy.GetDrag());

        if (doubleJump && data.JumpForcesLength() > 1)
            height += Newton.MotionMaxHeight(gravity, data.GetJumpForceAt(1).y / rb2Dproxy.GetMass(), rb2Dproxy.GetDrag());

        return transform.position.y + height;
    }

    public void MakeFollowTargetAIToGoUp(KappaController aiController, Transform target)
    {
        // Hands the target and the double-jump flag to the controller's jump state before
        // activating it.
        MastaJumpToReachTargetAI jumpAI = aiController.GetStateOfType<MastaJumpToReachTargetAI>();

        jumpAI.target = target;
        jumpAI.doubleJump = doubleJump;
        aiController.SetState(jumpAI);
    }
}
