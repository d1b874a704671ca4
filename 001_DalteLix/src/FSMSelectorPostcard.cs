/*
 * Picks which child FSM to start from postcards held by the post office fetched as PO&cine. The
 * FSMs are kept switched off at build and at validation. setupInternalEarly runs trigger to make
 * the choice, and setupInternal then switches the chosen FSM on. SkipSpawner reports whether a
 * pick was made.
 */
using fwp.verbosity;
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// activates the FSM whose name matches a postcard of the cinematic post office
/// (and that is not yet marked as done).
/// stops at the first matching postcard unless activateAllValids is set
/// </summary>
public class FSMSelectorPostcard : TiniesObject
{
    public PlayMakerFSM[] fsms;
    protected override bool isVerbose()
    {
        return base.isVerbose() || fwp.verbosity.Verbosity.isToggled(TerbositySection.postal);
    }

    [HutongGames.PlayMaker.Tooltip("won't stop after starting the first one")]
    public bool activateAllValids;

    public bool SkipSpawner
    {
        get { return toActivate != null; }
    }

    /// <summary>
    /// The last FSM picked by trigger, or null when none qualified or the post office was missing.
    /// </summary>
    private PlayMakerFSM toActivate;
    public const string suffix_done = "_done";

    protected override void build()
    {
        base.build();
        integrationCheck();
    }

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();
        trigger();
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        if (!(toActivate == null))
        {
            toActivate.gameObject.SetActive(true);
        }
    }

    protected override void validateBuild(bool force = false)
    {
        base.validateBuild(force);
        foreach (PlayMakerFSM fsm in fsms)
        {
            if (fsm == null)
                continue;
            if (!fsm.gameObject.activeSelf)
                fsm.gameObject.SetActive(false);
        }
    }

    void integrationCheck()
    {
        foreach (PlayMakerFSM fsm in fsms)
        {
            if (fsm == null)
                continue;
            // activeInHierarchy catches FSMs left on in the scene; switching them off means only
            // what trigger picks gets started.
            if (fsm.gameObject.activeInHierarchy)
            {
                if (Application.isEditor)
                {
                    Debug.LogError(fsm.gameObject.name + " NOT DEACTIVATED (harmless)", fsm.gameObject);
                }

                fsm.gameObject.SetActive(false);
            }
        }
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (fsms == null | force)
        {
            fsms = GetComponentsInChildren<PlayMakerFSM>(true);
        }
        // Only a forced pass switches the gathered FSMs off; a plain pass just fills the array
        // when it is unset.
        if (fsms != null & force)
        {
            foreach (PlayMakerFSM f in fsms)
            {
                if (f.gameObject.activeSelf)
                {
                    f.gameObject.SetActive(false);
                }
            }
        }
    }

    private void trigger()
    {
        var po = PostOffice.fetchPost("PO&cine");
        //find the first post card
        toActivate = null;
        // toActivate was cleared just above, so a missing post office leaves SkipSpawner false and
        // nothing is activated.
        if(po == null)
        {
            Debug.LogError("no po# cine village ?");
            return;
        }
        foreach (PlayMakerFSM fsm in fsms)
        {
            if (fsm == null)
                continue;
            string sId = fsm.gameObject.name;

            // An FSM qualifies when a postcard matches its object name and no name_done postcard
            // exists. For example, an object named intro is skipped when the postcards intro and
            // intro_done are both present, and picked when only intro is present.
            if (!po.hasPostcard(sId + suffix_done) && po.hasPostcard(sId))
            {
                toActivate = fsm;
                // With activateAllValids, each match is started here and the loop keeps going.
                if (!activateAllValids){
                    // Without activateAllValids, the first match is not switched on here;
                    // setupInternal does that later.
                    return;
                }
                fsm.gameObject.SetActive(true);
            }
        }
    }
}
