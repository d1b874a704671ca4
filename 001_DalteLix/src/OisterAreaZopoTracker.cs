/*
 * An area tracker that turns crossings of its inverted zone portals into enter and exit events for
 * tiny critters. When no portals are assigned, validation collects them from the children, and
 * each portal opts into team checks at setup. While materialized, every portal's cross event goes
 * to onCrossing. onCrossing updates the base tracker and then notifies an optional reactor.
 */
using DalteLix.Debug;
using UnityEngine;

public class OisterAreaZopoTracker : OisterAreaTracker
{
    public ZonePortalInvert[] zopos;

    public OisterBase reactor;

    protected override void setupInternal()
    {
        base.setupInternal();

        foreach (ZonePortalInvert item in zopos)
        {
            item.optinTeamCheck();
        }
    }
    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        if(zopos.Length==0)
        {
            zopos = GetComponentsInChildren<ZonePortalInvert>();
        }

        // A reactor is kept only if it implements iReactorAreaTracker. The portal interface is
        // checked on top of that in onCrossing.
        if((reactor is iReactorAreaTracker) == false)
        {
            reactor = null;
        }

    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        foreach (ZonePortalInvert item in zopos)
        {
            item.onCross+=  onCrossing;
        }
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        foreach (ZonePortalInvert item in zopos)
        {
            // Assigning null removes every subscriber on the portal, not only this tracker's
            // handler.
            item.onCross = null;
        }
    }

    private void onCrossing(ZonePortal zopo,iZoneCrosser crosser, bool inside)
    {
        // Only kappas whose brain is a BrainCritterTiny are tracked; any other crosser is ignored,
        // with a warning when verbose.
        KappaBase kappa = crosser as KappaBase;
        if(kappa == null)
        {
            if (Verbosity) UnityEngine.Debug.LogWarning("crosser is not a kappa");
            return;
        }

        BrainCritterTiny brain = kappa.brain as BrainCritterTiny;

        if (brain == null)
        {
            if (Verbosity) UnityEngine.Debug.LogWarning("crosser has no brain");
            return;
        }

        iReactorAreaTracker reactorTracker = (reactor as iReactorAreaTracker);
        iReactorAreaZoposTracker reactorZopo = (reactor as iReactorAreaZoposTracker);

        // inside is true on entry. The base tracker is updated first, then the reactor gets the
        // area event and, if it also implements the portal interface, the per-portal event.
        if (inside)
        {
            OnTinyEnter(brain);
            if (reactorTracker != null) reactorTracker.onAreaEnter(this, brain);
            if (reactorZopo != null) reactorZopo.onZopoEnter(zopo,brain);

        }
        else
        {
            OnTinyExit(brain);
            if (reactorTracker != null) reactorTracker.onAreaExit(this, brain);
            if (reactorZopo != null) reactorZopo.onZopoExit(zopo, brain);
        }
    }



}
