/*
 * Kills any brain that enters with a living death capacity, unless debug god mode is on. passify
 * and activate switch the zone off and back on.
 */
using FMODUnity;
using UnityEngine;

public class OisterDeath : OisterActor<BrainBase>
{
    protected override bool CanActOn(BrainBase brain)
    {
        if (TiniesStatics.IsDebug && DebugUserSettings.isGod())
            return false;

        KappaToDie toDie = brain.GetConcreteCapacityOfType<KappaToDie>();
        return toDie != null && !toDie.IsDead();
    }

    protected override void ActOn(BrainBase brain)
    {
        // Brains already dead are simply dropped from the list.
        if (brain.GetConcreteCapacityOfType<KappaToDie>().IsDead())
        {
            Forget(brain);
            return;
        }

        BrainUtility.Kill(brain);
        Forget(brain);
    }


    public void passify(bool removeVisual = false)
    {
        if (removeVisual)
        {
            dematerialize();
            return;
        }

        // Only the box is disabled: visuals stay and the instance stays materialized.
        SetBboxUsable(false);
    }

    public void activate()
    {
        materialize();
    }
}
