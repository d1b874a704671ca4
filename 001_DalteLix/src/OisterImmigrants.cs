/*
 * Runs the cinematic of new villagers arriving when a lantern step unlocks, and keeps a population
 * counter on display. The single instance stores itself in a static field at build.
 * evtLanternLaunched gives the PlayMaker cinematic the step and the spawned tinies and waits for
 * them to be ready. It then launches the cinematic, counts each tiny as it passes the counter
 * panel, waits for the FSM's Done flag and removes the tinies. The sage's landlord linkage is cut
 * during the cinematic and restored afterwards.
 */
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OisterImmigrants : OisterBase
{
    /// <summary>
    /// Assigned in build; the last instance built wins.
    /// </summary>
    public static OisterImmigrants instance;
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.village);
    }
    protected override void build()
    {
        base.build();
        instance = this;
    }
    protected override void setupDelayed()
    {
        base.setupDelayed();
        // The counter's starting value is the population count from saved events, truncated to
        // int.
        updateTiniesCount();
    }
    public void updateTiniesCount()
    {
        int num = (int)SaveViewEvents.CountPopulationGiga();
        numBuildingsDisplayer.setCounterValue(num);
    }

    public TextCounter numBuildingsDisplayer;

    [Header("animatic refs")]
    [SerializeField] private PlayMakerFSM arrivalCinematic;
    public Transform[] from;
    public Transform[] to;
    public Transform panelCounterPivot;
    #region Unemployed sign refs
    public SignatureTiny signSage;
    #endregion

    private TicoutSetLandlordLinkage ticLink;
    /// <summary>
    /// Lazily builds one linkage outcome targeting the sage by identity, then reuses it and changes
    /// only link.
    /// </summary>
    private void setSageLinkage(bool linked)
    {
        if (ticLink == null)
        {
            var brain = new BrainSelector
            {
                selector = BrainSelector.SelectorType.ByIdentity,
                identity = signSage.IdentitySub
            };
            ticLink = new TicoutSetLandlordLinkage
            {
                brain = brain
            };
        }
        ticLink.link = linked;
        ticLink.Execute();
    }
    public SignatureTiny[] populousSigns;

    const string fsmBoolDone = "Done";
    const string fsmIntStep = "Step";
    const string fsmLaunch = "Launch";
    /// <summary>
    /// The step indexes unlockSteps. Both waits poll the same Done bool, and configuration has
    /// already waited for it, so the second wait returns at once while Done stays true.
    /// </summary>
    public IEnumerator evtLanternLaunched(uint stepToApply)
    {
        yield return ConfigureAndLaunchCinematic((int)stepToApply, arrivalCinematic);

        yield return WaitForCinematicToEnd(arrivalCinematic);
    }

    private IEnumerator ConfigureAndLaunchCinematic(int step, PlayMakerFSM cinematic)
    {
        cinematic.FsmVariables.GetFsmInt(fsmIntStep).Value = step;
        
        // Done is cleared before launch so that the later wait cannot finish on a true left over
        // from an earlier run.
        var done = cinematic.FsmVariables.GetFsmBool(fsmBoolDone);
        done.Value = false;
        
        uint count = GuardianData.getLanternRules().unlockSteps[step].numTiniesToUnlock;
        List<BrainCritterTiny> newTinies = new List<BrainCritterTiny>();
        // Spawns numTiniesToUnlock tinies from populousSigns in order and binds them to the FSM
        // variables Tiny1, Tiny2 and so on; a count of 3 fills Tiny1 to Tiny3. A failed spawn is
        // skipped and leaves its variable untouched.
        for (int i = 0; i < count; i++)
        {
            BrainCritterTiny tini = SpawnUnemployed(i);
            if (tini == null) { Debug.LogError("could not spawn unemployed ? index : " + i); continue; }
            tini.Verbosity = Verbosity;
            cinematic.FsmVariables.GetFsmGameObject($"Tiny{i + 1}").Value = tini.gameObject;
            
            newTinies.Add(tini);
        }
        Transform spawn = null;
        foreach (var tiny in newTinies) 
        {
            // Each tiny must finish its delayed setup before it is materialized and placed.
            // Passing the previous spawn point keeps consecutive tinies off the same point when
            // several exist.
            yield return new WaitUntil(() => tiny.IsReadyDelayed);
            if(!tiny.isMaterialized())
            {
                tiny.materialize();
            }
            spawn = getChomeurSpawn(spawn);
            tiny.spawnAt(spawn.position);
        }
        setSageLinkage(false);
        cinematic.SendEvent(fsmLaunch);
        List<BrainCritterTiny> remaining = new List<BrainCritterTiny>();
        remaining.AddRange(newTinies);
        // Each frame, a tiny that is left of the counter panel on x increments the counter once
        // and leaves the list. The i-- keeps the index on the element that shifted into the
        // removed slot. The loop ends only when every tiny has crossed.
        while(remaining.Count>0)
        {
            for(int i = 0; i < remaining.Count; i++)
            {
                var t = remaining[i];
                if(panelCounterPivot.position.x - t.position.x>0)
                {
                    numBuildingsDisplayer.incr();
                    remaining.RemoveAt(i);
                    i--;
                }
            }
            yield return null;
        }
        yield return new WaitUntil(()=> done.Value);
        // Dematerializes the tinies in spawn order.
        while(newTinies.Count>0)
        {
            newTinies[0].dematerialize();
            newTinies.RemoveAt(0);
        }
        setSageLinkage(true);
    }

    /// <summary>
    /// Teleports each tiny to a spawn point and orders it to run left to a random destination.
    /// Every order except the last fires without waiting; the last is awaited. "GoToEnded" is then
    /// sent to the FSM, so only the last tiny's arrival is waited on.
    /// </summary>
    private IEnumerator popAndGo(List<BrainCritterTiny> ts, PlayMakerFSM cinematic)
    {
        List<TicoutOrderToGoTo> gotos = new List<TicoutOrderToGoTo>();
        foreach (var t in ts)
        {
            BrainSelector selector = new BrainSelector { reference = t };

            new TicoutOrderToTeleport
            {
                brainToOrder = selector,
                destination = getChomeurSpawn(),
                flip = TicoutOrder.Flip.Left,
                resetState = true
            }.Execute();

            TicoutOrderToGoTo td = new TicoutOrderToGoTo
            {
                brainToOrder = selector,
                destination = getChomeurDestination(),
                overrideFlip = true,
                flip = TicoutOrder.Flip.Left,
                movementPace = MovementPace.Run
            };
            gotos.Add(td);
        }
        for (int i = 0; i < gotos.Count; i++)
        {
            if (i < gotos.Count - 1)
            {
                gotos[i].Execute();
            }
            else
            {
                yield return gotos[i].ExecuteAsync();
            }
        }
        cinematic.SendEvent("GoToEnded");
    }

    /// <summary>
    /// With several points it rerolls until the pick differs from previous. A single point is
    /// always returned, and an empty array gives null.
    /// </summary>
    private Transform getChomeurSpawn(Transform previous = null)
    {
        if (from.Length == 0)
        {
            return null;
        }
        if (from.Length == 1)
        {
            return from[0];
        }
        Transform result = previous;
        while (result == previous)
        {
            result = from[UnityEngine.Random.Range(0, from.Length)];
        }
        return result;
    }
    /// <summary>
    /// Picks a random destination; picks can repeat.
    /// </summary>
    private Transform getChomeurDestination()
    {
        return to[UnityEngine.Random.Range(0, to.Length)];
    }

    /// <summary>
    /// The index selects from populousSigns. An index past its end is logged and returns null,
    /// which the caller skips.
    /// </summary>
    private BrainCritterTiny SpawnUnemployed(int id)
    {
        if (id >= populousSigns.Length)
        {
            Debug.LogError("not enough populous signatures setup for index " + id + " / " + populousSigns.Length);
            Debug.LogError("need to add more populous");
            return null;
        }
        return FactoryTiny.get().browse(populousSigns[id], true);
    }

    private IEnumerator WaitForCinematicToEnd(PlayMakerFSM cinematic)
    {
        FsmBool done = cinematic.FsmVariables.GetFsmBool(fsmBoolDone);
        while (!done.Value)
        {
            yield return null;
        }
    }

}
