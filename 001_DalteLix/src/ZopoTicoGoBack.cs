/*
 * Blocks passage with a collider while materialized. On crossing in, it orders the currently
 * selected brain to walk back to a pivot.
 */
using UnityEngine;
using DalteLix.Tico;

public class ZopoTicoGoBack : ZonePortalInvert
{
    public Transform goBackPivot;
    public BoxCollider2D blocker;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        blocker.enabled = true;
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        blocker.enabled = false;
    }

    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        base.reactCrossIn(crosser);
        // The order goes to the selected brain rather than to the crosser itself.
        new TicoutOrderToGoTo()
        {
            brainToOrder = BrainSelector.Selected(),
            destination = goBackPivot,
            movementPace = MovementPace.Walk
        }.Execute();
    }
}
