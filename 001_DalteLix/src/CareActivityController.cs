/*
 * Base for a controller that owns a list of cares, opens some of them on request and tracks which
 * ones are active and which are completed. Cares holds the candidates, activCaresIndex and
 * activCares record in step the positions and objects opened, and completedCares the ones whose
 * OnComplete fired. MakeCaresAvailable opens every care in list order when asked for at least as
 * many as exist, and random ones otherwise. The unlock test used by both removes locked cares from
 * Cares. Completion is handled once per care, after which its handler is detached; subclasses
 * extend NewCareCompleted to report their care type.
 */
using fwp.halpers;
using System.Collections.Generic;
using UnityEngine;

public abstract class CareActivityController : OisterBase
{
    #region Basics Variables

    /// <summary>
    /// The early returns below require both enableController false and TiniesStatics.IsDemo true.
    /// </summary>
    [Header("Cares Controller")]
    [Tooltip("Set this boolean to 'false' to disable this controller")]
    [SerializeField] protected bool enableController = true;

    [Tooltip("Liste des Activités reelement disponible en fonction de la progression dans l'aventure")]
    [SerializeField] private List<VillageCareObject> cares;
    /// <summary>
    /// Subclasses may replace the whole list, as the events controller does when validating its
    /// source.
    /// </summary>
    protected List<VillageCareObject> Cares { get { return cares; } set { cares = value; } }

    /// <summary>
    /// Positions in Cares, parallel to activCares; shifted down when IsActivityUnlocked removes an
    /// earlier entry.
    /// </summary>
    [Tooltip("Liste des indexs des Activités activées")]
    [SerializeField, ReadOnly] protected List<int> activCaresIndex;
    [Tooltip("Liste des Activités activées")]
    [SerializeField, ReadOnly] protected List<VillageCareObject> activCares;
    [Tooltip("Liste des Activités complétés")]
    [SerializeField, ReadOnly] protected List<VillageCareObject> completedCares;

    #endregion

    #region Core Mechaniques

    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();
        // Detaches the completion handler from every care before the unload proceeds.
        UnsubAll();
    }

    private void UnsubAll()
    {
        foreach (var care in Cares)
        {
            UnsubFromController(care);
        }
    }
    
    public virtual int GetActivitiesCount()
    {
        return Cares.Count;
    }

    /// <summary>
    /// With uint parameters the &lt;= 0 test only catches zero, which means open every care;
    /// otherwise the result floors, e.g. 7 / 3 = 2.
    /// </summary>
    public uint CalculateCareByOisifs(uint OisifCountForOneActivity, uint countOisifs)
    {
        if (OisifCountForOneActivity <= 0)
            return (uint)Cares.Count;
        return countOisifs / OisifCountForOneActivity;
    }

    public uint CalculateCareByPopulous(uint PopulousCountForOneActivity, uint countTotalPopulous)
    {
        if (PopulousCountForOneActivity <= 0)
            return (uint)Cares.Count;
        return countTotalPopulous / PopulousCountForOneActivity;
    }

    /// <summary>
    /// Does not add the care to Cares; an already active care is recorded at its current position
    /// there.
    /// </summary>
    public virtual void SubscribeToController(VillageCareObject care, bool wasActiv)
    {
        if (!enableController && TiniesStatics.IsDemo)
            return;

        // Locked activables are ignored entirely, including the completion hook.
        if (care is VillageCareActivable && !(care as VillageCareActivable).IsUnlock())
            return;
        
        if (wasActiv)
            AddToActivList(care);

        // Only activities can complete, so other care objects never reach completedCares.
        if (care is VillageCareActivity)
            (care as VillageCareActivity).OnComplete += OnCareCompleted;
    }

    private void UnsubFromController(VillageCareObject care)
    {
        if (care is VillageCareActivity)
            (care as VillageCareActivity).OnComplete -= OnCareCompleted;
    }

    protected void AddToActivList(VillageCareObject activity)
    {
        activCaresIndex.Add(Cares.IndexOf(activity));
        activCares.Add(activity);
    }

    protected void AddToActivList(int activityIndex)
    {
        activCaresIndex.Add(activityIndex);
        activCares.Add(Cares[activityIndex]);
    }

    protected void RemoveFromActivList(VillageCareActivity activity)
    {
        activCaresIndex.Remove(Cares.IndexOf(activity));
        activCares.Remove(activity);
    }

    protected void RemoveFromActivList(int activityIndex)
    {
        activCaresIndex.Remove(activityIndex);
        activCares.Remove(Cares[activityIndex]);
    }

    /// <summary>
    /// Repeated completions of the same care are ignored.
    /// </summary>
    private void OnCareCompleted(VillageCareObject activity)
    {
        if(!completedCares.Contains(activity))
            NewCareCompleted(activity);
    }

    /// <summary>
    /// Overrides must call base so the care is recorded and unhooked.
    /// </summary>
    protected virtual void NewCareCompleted(VillageCareObject activity)
    {
        AddToCompletedList(activity);
        UnsubFromController(activity);
    }
    private void AddToCompletedList(VillageCareObject activity)
    {
        completedCares.Add(activity);
    }

    private void AddToCompletedList(int activityIndex)
    {
        completedCares.Add(Cares[activityIndex]);
    }

    private void RemoveFromCompletedList(VillageCareObject activity)
    {
        completedCares.Remove(activity);
    }

    private void RemoveFromCompletedList(int activityIndex)
    {
        completedCares.Remove(Cares[activityIndex]);
    }

    /// <summary>
    /// Example: with 5 cares and caresNumber 2, random cares open until 2 are active; with
    /// caresNumber 5 or more, each unlocked care opens in list order.
    /// </summary>
    public virtual bool MakeCaresAvailable(uint caresNumber)
    {
        if (!enableController && TiniesStatics.IsDemo)
            return false;

        if (Cares.Count <= caresNumber)
        {
            while (activCaresIndex.Count < Cares.Count)
            {
                int prevCares = Cares.Count;
                int prevActiv = activCaresIndex.Count;
                MakeNewCareAvailable();
                // Stops once a call neither removed a locked care nor opened one, so the loop
                // cannot spin when nothing is left to open.
                if (Cares.Count == prevCares && activCaresIndex.Count == prevActiv)
                    break;
            }
        }
        else
        {
            // Also stops if removing locked cares leaves fewer cares than requested.
            while (activCaresIndex.Count < caresNumber && Cares.Count >= caresNumber)
            {
                int prevCares = Cares.Count;
                int prevActiv = activCaresIndex.Count;
                MakeNewRandomCareAvailable();
                if (Cares.Count == prevCares && activCaresIndex.Count == prevActiv)
                    break;
            }
        }

        // True if any care is active, including ones opened by earlier calls.
        return activCaresIndex.Count > 0;
    }

    /// <summary>
    /// Opens every index not already active directly, without the unlock test.
    /// </summary>
    public virtual void MakeAllCaresAvailable()
    {
        if (!enableController && TiniesStatics.IsDemo)
            return;

        for (int i = 0; i < Cares.Count; ++i)
        {
            bool b = true;

            foreach (int j in activCaresIndex)
            {
                if (i == j) b = false;
            }
            if (b)
            {
                MakeCareAvailable(i);
            }
        }
    }

    /// <summary>
    /// Retries by recursion until it hits an unlocked, inactive index; it stops once no inactive
    /// activable care remains.
    /// </summary>
    private void MakeNewRandomCareAvailable()
    {
        if (Cares.Count <= activCaresIndex.Count)
            return;

        // Guard for the recursion below: only activables can pass IsActivityUnlocked, so without
        // an inactive one there is nothing to pick.
        bool anyCandidate = false;
        for (int i = 0; i < Cares.Count; ++i)
        {
            if (!activCaresIndex.Contains(i) && (Cares[i] as VillageCareActivable) != null)
                anyCandidate = true;
        }
        if (!anyCandidate)
            return;

        // The integer upper bound is exclusive, so every current index can be drawn.
        int rdIdx = Random.Range(0, Cares.Count);

        if (IsActivityUnlocked(rdIdx))
        {
            bool b = true;
            foreach (int idx in activCaresIndex)
            {
                if (rdIdx == idx) b = false;
            }

            if (b)
                MakeCareAvailable(rdIdx);
            else
                MakeNewRandomCareAvailable();
        }
        else
            MakeNewRandomCareAvailable();
    }

    /// <summary>
    /// Side effect: a care that is not unlocked is removed from Cares. Indices stored earlier in
    /// activCaresIndex above it are shifted down to stay in line with the list.
    /// </summary>
    private bool IsActivityUnlocked(int index)
    {
        var activable = Cares[index] as VillageCareActivable;
        // Non-activables count as locked but stay in the list.
        if (!activable)
            return false;

        var unlock = activable.IsUnlock();

        if(!unlock)
        {
            Cares.RemoveAt(index);
            // Example: removing index 2 turns stored indices [1, 4] into [1, 3]; activCares holds
            // objects and needs no change.
            for (int k = 0; k < activCaresIndex.Count; ++k)
            {
                if (activCaresIndex[k] > index)
                    activCaresIndex[k]--;
            }
        }
        
        return unlock;
    }

    private void MakeNewCareAvailable()
    {
        if (Cares.Count <= activCaresIndex.Count)
            return;

        // Scans in list order and opens the first unlocked care not yet active, at most one per
        // call.
        for (int i = 0; i < Cares.Count; ++i)
        {
            if (IsActivityUnlocked(i))
            {
                bool b = true;
                foreach (int j in activCaresIndex)
                {
                    if (i == j) b = false;
                }

                if (b)
                {
                    MakeCareAvailable(i);
                    return;
                }
            }
        }
    }

    private void MakeCareAvailable(int activityIndex)
    {
        // The care is made available first, then recorded as active.
        Cares[activityIndex].MakeAvailable();
        AddToActivList(activityIndex);
    }


    #endregion

    #region Debugging (verbose, debug menu actions)

    protected override string getStamp()
    {
        return "[CareController] ";
    }

    public override string stringify()
    {
        var msg =
             base.stringify();

        msg = msg + "\ncares? " + Cares.Count;
        msg = msg + "\nactivCares? " + activCares.Count;
        msg = msg + "\ncompletedCares? " + completedCares.Count;

        return msg;
    }
    #endregion
}
