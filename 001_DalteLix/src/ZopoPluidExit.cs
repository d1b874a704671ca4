/*
 * Enters and exits fluid on crossings like ZopoPluid. It casts without null checks, so every
 * crosser must be a KappaNavigator with a submergence capability.
 */
using UnityEngine;
using DalteLix.Tico;

public class ZopoPluidExit : ZonePortalInvert
{

    protected override void build()
    {
        base.build();
        optinTeamCheck();
    }

    protected override void reactCrossIn(iZoneCrosser crosser) => (crosser as KappaNavigator).brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>().EnterFluid();
    protected override void reactCrossOut(iZoneCrosser crosser) => (crosser as KappaNavigator).brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>().ExitFluid();
}
