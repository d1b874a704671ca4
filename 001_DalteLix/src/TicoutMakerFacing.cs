/*
 * Order action that builds a facing order: the inherited brainToOrder selector picks the brain
 * that turns, and facingTarget picks the brain it faces.
 */
using HutongGames.PlayMaker;

public class TicoutMakerFacing : FsmStateTicoutOrderAction
{
    public BrainSelector facingTarget;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderFacingEntity()
        {
            brainToOrder = brainToOrder,
            targetFacing = facingTarget
        };
    }
}
