/*
 * Models a placeable flower whose growth and leaves advance one step each time it is materialized,
 * with watering speeding growth and pruning clearing leaves. Progress lives in the DataFlower save
 * blob and is redrawn through visual sub-states under the "Flower" and "FlowerLeaves" parents,
 * after which the interactor re-evaluates its input. Materializing makes the bbox usable,
 * registers the flower and evolves it; dematerializing disables the bbox and returns it to the
 * flower factory, and unplacing wipes all progress.
 */
using UnityEngine;

using fwp.industries.facebook;
using fwp.industries;
using fwp.save;

public class OisterFlower : OisterBuildable, iTiniesSavable
{
    #region constants

    const string growthSubStateName = "growth";
    const string leavesSubStateName = "leaves";

    const string visual_parent_growth = "Flower";
    const string visual_parent_leaves = "FlowerLeaves";

    /// <summary>
    /// The growth state goes from 0 and stops at this value, where the flower counts as fully
    /// grown.
    /// </summary>
    const int countGrowthStates = 4;

    /// <summary>
    /// travel/pass amount of step to get to some growth
    /// e.g.
    /// 0 grow: pass 2
    /// 1 grow: pass 4
    /// 2 grow: pass 6
    /// 3 grow: pass 8
    /// 4 grow presumed maxed
    /// </summary>

    const int countTravelGrowthEvolve = 2;

    /// <summary>
    /// Leaves go from -1 (none) up to this value and stay there until pruned.
    /// </summary>
    const int countLeavesStates = 4;

    /// <summary>
    /// same mech than growth
    /// </summary>

    const int countTravelLeavesEvolve = 3;

    #endregion

    #region special interactable

    [SerializeField]
    OisterFlowerInteractor interactor;

    #endregion

    protected override bool isVerbose () {
        return base.isVerbose() || Terbosity.Construction;
    }

    public bool IsFullyGrown =>
        save != null && (save.growthState >= countGrowthStates);

    /// <summary>
    /// Any leaves state of 0 or more means the flower needs pruning.
    /// </summary>
    public bool NeedPruning =>
        save != null && (save.leavesState > -1);

    public bool CanBeWatered => !save.watered;

    #region preexist data

    DataFlower save => SaveBlob as DataFlower;

    #endregion

    protected override void build ()
    {
        base.build ();
    }

    protected override void validate (bool force = false)
    {
        base.validate (force);

        if (interactor == null) {
            interactor = GetComponentInChildren<OisterFlowerInteractor>(true);
            if (interactor != null)
                setDirty ("");
        }

        if (force) refreshVisual ();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        getBbox().setUsable(true);
        // Preexisting flowers are injected into the flower factory when they first materialize.
        if (Preexist) FactoriesMgr.getFactory<FactoryFlower>().inject (this);

        TinyFacebook.sub<OisterFlower> (this);

        // Every materialize counts as one travel step, so the flower evolves each time it is shown
        // again.
        doEvolve ();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        getBbox().setUsable(false);
        FactoriesMgr.getFactory<FactoryFlower>().recycle(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        FactoriesMgr.getFactory<FactoryFlower>().destroy (this);
    }

    #region flower techy

    public void doEvolve ()
    {
        if (save == null) return;

        // travel step
        save.growthEvolve += save.watered ? countTravelGrowthEvolve : 1;
        if (save.growthEvolve >= countTravelGrowthEvolve) {
            save.growthEvolve = 0;
            // check max growth reached (does it need pruning?)
            if (save.growthState < countGrowthStates) {
                save.growthState++;
            }
        }

        // Watering lasts only for the step it was given in.
        save.watered = false;

        save.leavesEvolve++;
        // Leaves advance every third step whatever the watering: starting at -1, three steps give
        // state 0 and pruning becomes needed.
        if (save.leavesEvolve >= countTravelLeavesEvolve) {
            save.leavesEvolve = 0;
            // could be max once grown
            if (save.leavesState < countLeavesStates) {
                save.leavesState++;
            }
        }
        
        refreshVisual();
    }

    public void setWatered () {
        // Watering twice in the same step changes nothing and skips the redraw.
        if (save.watered) return;
        
        save.watered = true;
        refreshVisual();
    }

    public void setPruned () {
        // pruning should be done after ungrows are taken
        if (save.leavesState < 0) return;

        save.resetLeaves();
        refreshVisual();
    }

    #endregion

    #region visual visual

    public void refreshVisual () {
        if (save == null) return;
        if (Appearance == null) return;

        string sub = $"{growthSubStateName}-{save.growthState}";
        Appearance.toggleVisualState (visual_parent_growth, sub);

        if (save.leavesState < 0) {
            // A leaves state of -1 passes null, turning the leaves sub-state off.
            Appearance.toggleVisualState (visual_parent_leaves, null);
        }
        else {
            sub = $"{leavesSubStateName}-{save.leavesState}";
            Appearance.toggleVisualState (visual_parent_leaves, sub);
        }

        // Input is re-evaluated after every redraw, since watering and pruning availability depend
        // on the saved state.
        interactor.ReevalIInput ();
    }

    #endregion

    #region placing context

    /// <summary>
    /// should wipe out all growth process
    /// </summary>

    protected override void reactUnplace()
    {
        base.reactUnplace();

        // Unplacing resets growth, growth progress and leaves, so a flower placed again starts
        // from scratch.
        save.resetData();
    }

    #endregion

    #region debug

    public override string stringifyOneLiner()
    {
        string o = base.stringifyOneLiner();
        if (save != null) {
            o+= $" [{save.stringify(false)}]";
        }
        return o;
    }

    public override string stringify()
    {
        string o = base.stringify();
        if (save != null) {
            o += "\ngrowth:" + save.growthState + " ev:" + save.growthEvolve;
            o += "\nleaves:" + save.leavesState + " ev:" + save.leavesEvolve;
        }
        return o;
    }

    #endregion

    [ContextMenu("refresh visual")]
    public void cmRefresh()
    {
        WrapperAppearance._verbose = true;
        refreshVisual();
        WrapperAppearance._verbose = false;
    }

    [ContextMenu("simulate:evolve")]
    public void cmSimEvolve()
    {
        Verbosity = true;
        doEvolve();
    }

    [ContextMenu("simulate:de-volve")]
    public void cmSimDevolve()
    {
        Verbosity = true;
        // Resets like an unplace and redraws; the simulate evolve above instead takes one travel
        // step.
        save.resetData();
        refreshVisual();
    }

    #region saving

    [System.Serializable]
    public class DataFlower : TaveBlobBase
    {
        public bool watered;
        public int growthState;
        public int growthEvolve;

        /// <summary>
        /// Starts at -1 so a new flower has no leaves until its first leaves threshold.
        /// </summary>
        public int leavesState = -1;
        public int leavesEvolve;

        public DataFlower(iSaveSerializer serializer) : base(serializer)
        {
        }

        public override void resetData()
        {
            base.resetData();

            growthState = 0;
            growthEvolve = 0;
            resetLeaves();
        }

        public void resetLeaves()
        {
            leavesState = -1;
            leavesEvolve = 0;
        }

        protected override string stringify()
        {
            return base.stringify()+
            $" growth({growthState }|{growthEvolve}) leaves({leavesState}|{leavesEvolve})";
        }
    }

    public override fwp.save.iTinyBlob createBlob()
    {
        return new DataFlower(this);
    }
    #endregion
}
