/*
 * Tracks crossers near a portal and reports when they change side. Each fixed update,
 * solveCrossers rebuilds the crosser list from the whole team or the selected tiny, drops stale
 * candidates and adds or removes candidates by the module's presence test. candidates and
 * candidatesInsides are parallel lists, so index i in one must describe index i in the other.
 * evalCandidateSide compares each candidate's current side with its stored flag and, on change,
 * calls crossIn or crossOut. These fire onCross when the overridable checks allow. The module,
 * gate or box depending on whether bbox is set, supplies size, presence and side.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class ZonePortal : TiniesMiomeObject, iTiniesFacebook
{
    private List<iZoneCrosser> crossers = new List<iZoneCrosser>();

    [Header("zone portal statics")]
    [Tooltip("detection of candidate around portal"), Range(1.05f, 2f)]
    public float influenceRatio = 2f;

    public List<iZoneCrosser> candidates = new List<iZoneCrosser>();
    /// <summary>
    /// Last known side per candidate, true meaning inside; same order and length as candidates.
    /// </summary>
    List<bool> candidatesInsides = new List<bool>();

    /// <summary>
    /// Arguments are this portal, the crosser, and true for crossing in or false for crossing out.
    /// </summary>
    public Action<ZonePortal, iZoneCrosser, bool> onCross;

    /// <summary>
    /// Once set through optinTeamCheck, nothing here resets it, and every team member is tracked
    /// instead of only the selection.
    /// </summary>
    private bool _teamCheck;

    public bool IsGate => module is ZPMGate;
    public bool IsBox => module is ZPMBox;
    protected virtual bool IsCrossOnTracking() => true;

    public bool HasPresence => countPresence() > 0;
    public virtual bool IsFindable => gameObject.activeSelf;

    public void SetFindable(bool flag)
    {
        gameObject.SetActive(flag);
    }

    private ZonePortalModule module;

    [Header("logic:box zone"), Tooltip("if null logic will use gate logic instead of box zone")]
    public BoundingBox bbox;

    protected override void build()
    {
        base.build();
        checkModule();
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
        // Setup waits for a TinySelector with a controlled selection, which getSelectionCrosser
        // reads each update.
        yield return new WaitUntil(() => TinySelector.instance != null && TinySelector.instance.HasControlledSelection);
    }

    public void optinTeamCheck() => _teamCheck = true;

    const string leftSide = "OUT", rightSide = "IN";

    public int countPresence()
    {
        int presences = 0;
        for(int i = 0; i < candidatesInsides.Count; i++)
        {
            if (candidatesInsides[i]) presences++;
        }
        return presences;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        crossers.Clear();
    }

    void checkModule()
    {
        if (module == null)
        {
            module = createModule();
        }
    }

    protected virtual ZonePortalModule createModule()
    {
        // A null bbox selects gate logic; any bbox selects box logic.
        if (bbox == null) return new ZPMGate(this);
        return new ZPMBox(this);
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        // Only an exact 180 degree z rotation is reported, with world and local angles logged.
        if (transform.eulerAngles.z == 180)
        {
            Debug.LogError("don't flip it", this);
            Debug.Log(transform.eulerAngles);
            Debug.Log(transform.localEulerAngles);
        }

        if (force)
        {
            // A forced validation re-reads bbox from a BoundingBoxBounds on this object, which can
            // switch the module type.
            bbox = GetComponent<BoundingBoxBounds>();
            if (bbox != null)
            {
                setSpecificDirty(this, false);
            }
        }
        // The module is discarded and rebuilt on every validation so it always matches the current
        // bbox.
        module = null;
        checkModule();
    }

    public iZoneCrosser getSelectionCrosser()
    {
        var tiny = TinySelector.instance.getCurrentTiny();
        // Returns null when there is no tiny, no KappaNavigator, or an inactive one;
        // solveCrosserPresence skips null entries.
        if (tiny == null) return null;

        iZoneCrosser crosser = tiny.GetConcreteCapacityOfType<KappaNavigator>();
        if (crosser == null) return null;
        if (!crosser.isActiveCrosser()) return null;
        return crosser;
    }

    protected sealed override void updateDelayed()
    {
        base.updateDelayed();
    }

    protected sealed override void update()
    {
        base.update();
    }

    protected sealed override void updatefixed()
    {
        base.updatefixed();

        if (!needUpdate()) return;

        // Crossers and candidates are refreshed before sides are evaluated, so only candidates
        // present this tick are checked.
        solveCrossers();

        //if any candidate, evaluate cross
        if (module != null && candidates.Count > 0)
        {
            for (int i = 0; i < candidates.Count; i++)
            {
                evalCandidateSide(i);
            }
        }
    }

    protected virtual bool needUpdate() => enabled;

    int getCandidateIndex(iZoneCrosser crosser)
    {
        return candidates.IndexOf(crosser);
    }

    void evalOriginSide(int crosserIndex)
    {
        // Records the starting side when tracking begins. When IsCrossOnTracking is true, a
        // crosser first seen already inside counts as crossing in immediately.
        iZoneCrosser crosser = candidates[crosserIndex];
        bool infront = module.evalCross(crosser);
        candidatesInsides[crosserIndex] = (infront);

        if (IsCrossOnTracking())
        {
            if (infront)
            {
                crossIn(crosser);
            }
        }
    }
    bool evalCandidateSide(int crosserIndex)
    {
        iZoneCrosser crosser = candidates[crosserIndex];
        bool inside = candidatesInsides[crosserIndex];
        bool infront = module.evalCross(crosser);

        // Only a change fires an event. For example, a stored false with evalCross now true calls
        // crossIn, and an unchanged side does nothing.
        if (infront != inside)
        {
            candidatesInsides[crosserIndex] = (infront);

            if (infront)
            {
                crossIn(crosser);
            }
            else
            {
                crossOut(crosser);
            }
        }
        return infront;
    }

    void solveCrossers()
    {
        ResolveCrossers();
        CleanCandidates();

        for (int i = 0; i < crossers.Count; i++)
        {
            var crosser = crossers[i];
            solveCrosserPresence(crosser);
        }
    }

    private void ResolveCrossers()
    {
        crossers.Clear();
        // Team mode rebuilds the list from every brain in TinyTeam; otherwise the list holds only
        // the selection's crosser, possibly null.
        if (_teamCheck)
        {
            for(int i = 0; i < TinyTeam.instance.Count; i++)
            {
                var brain = TinyTeam.instance[i];
                crossers.Add(ExtractCrosserFrom(brain));
            }
        }
        else
        {
            crossers.Add(getSelectionCrosser());
        }
    }

    private iZoneCrosser ExtractCrosserFrom(BrainBase brain)
    {
        return brain.GetConcreteCapacityOfType<KappaNavigator>();
    }

    private void CleanCandidates()
    {
        // Iterating backwards keeps RemoveAt from shifting the indices still to be visited, and
        // both lists are trimmed together.
        for (int i = candidates.Count - 1; i >= 0; i--)
        {
            var cand = candidates[i];
            if (cand == null || !crossers.Contains(cand))
            {
                candidates.RemoveAt(i);
                candidatesInsides.RemoveAt(i);
                // Removed candidates, possibly null, are reported with presence false; the base
                // handler ignores that case.
                onTrackingCrosser(cand, false);
            }
        }
    }

    private void solveCrosserPresence(iZoneCrosser nav)
    {
        if (nav == null) return;

        bool isValidCandidate = module.solvePresenceValidity(nav);
        int index = getCandidateIndex(nav);

        // Leaving the influence area drops tracking without a cross-out event, and entering it
        // starts tracking.
        if (!isValidCandidate && index > -1)
        {
            candidates.RemoveAt(index);
            candidatesInsides.RemoveAt(index);
            onTrackingCrosser(nav, false);
        }
        else if (isValidCandidate && index < 0)
        {
            candidates.Add(nav);
            // The side from getSide is overwritten straight away by evalOriginSide through
            // onTrackingCrosser.
            candidatesInsides.Add(module.getSide(nav));
            onTrackingCrosser(nav, true);
        }
    }

    protected virtual void onTrackingCrosser(iZoneCrosser crosser, bool presence)
    {
        if (presence)
        {
            // The crosser was just appended, so the index is valid.
            evalOriginSide(getCandidateIndex(crosser));
        }
    }

    public void injectData(ZoneCrosserData data)
    {
        applyData(data);
    }

    /// <summary>
    /// Base implementation ignores the data; injectData only forwards to it.
    /// </summary>
    protected virtual void applyData(ZoneCrosserData data)
    {
    }

    void crossIn(iZoneCrosser crosser)
    {
        int index = candidates.IndexOf(crosser);
        // The inside flag is updated before evalCrossIn, so a vetoed cross still counts as inside
        // and fires no event later for the same side.
        candidatesInsides[index] = true;

        if (crosser is Component c)
        {
            Debug.DrawLine(transform.position, c.transform.position, Color.green, 5f);
        }

        if (evalCrossIn(crosser))
        {
            reactCrossIn(crosser);
            onCross?.Invoke(this,crosser, true);
        }
    }

    protected virtual bool evalCrossIn(iZoneCrosser crosser) => true;
    protected virtual void reactCrossIn(iZoneCrosser crosser)
    {
    }

    void crossOut(iZoneCrosser crosser)
    {
        int index = candidates.IndexOf(crosser);
        // Same ordering as crossIn: the flag changes even when evalCrossOut vetoes the reaction
        // and event.
        candidatesInsides[index] = false;

        if (evalCrossOut(crosser))
        {
            reactCrossOut(crosser);
            onCross?.Invoke(this, crosser, false);
        }
    }

    protected virtual bool evalCrossOut(iZoneCrosser crosser) => true;
    protected virtual void reactCrossOut(iZoneCrosser crosser)
    {
    }

    /// <summary>
    /// Default labels are "OUT" and "IN".
    /// </summary>
    public virtual string getOutLabel() => leftSide;
    public virtual string getInLabel() => rightSide;

    protected override void drawGizSelec()
    {
        base.drawGizSelec();

        // The module is created on demand so gizmos can draw before build has run.
        checkModule();
        module?.drawGizSelec();
    }

    public override string stringify()
    {
        var str = base.stringify();

        if (candidates.Count <= 0)
        {
            str += "\nno crosser";
        }
        else
        {
            str += "\ncrossers x" + candidates.Count;
            for (int i = 0; i < candidates.Count; i++)
            {
                var cand = candidates[i];
                // Lists each candidate with its stored inside flag, relying on both lists sharing
                // indices.
                str += $"\n  IN ? {candidatesInsides[i]} {cand.stringify()}";
            }
        }
        return str;
    }
}
