/*
 * Specializes the buildable for buildings that may host an activity with a landlord, a popcorn
 * component, colour tints and named visual variants. Editor validation collects these child
 * components and tint sprites and marks the object dirty when it finds them. Once constructed, the
 * saved tint and variant are applied and the activity is told the building is placed; after that,
 * landlord presence changes from the activity switch the landlord visual sub-state and start or
 * stop the popcorn. Tint, variant and context live in the nested save blob, and static helpers
 * search every registered building by signature or activity type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using fwp.save;
using UnityEngine;
using fwp.industries.facebook;
using fwp.industries;

public class OisterBuilding : OisterBuildable, iTiniesSavable
{
    #region components

    public Transform [] pivots;

    /// <summary>
    /// Returns the first pivot, in array order, whose name contains the given text, so "door" would
    /// also match "door_back"; logs a warning and returns null when none match.
    /// </summary>
    public Transform getSpecificPivot (string nm)
    {
        foreach (var pivot in pivots)
        {
            if (pivot.name.Contains (nm))
                return pivot;
        }
        Debug.LogWarning ("can't find pivot " + nm);

        return null;
    }

    #endregion

    #region anim flag constants 

    /// <summary>
    /// These three strings form the category and sub-states toggled under the active visual state
    /// for landlord presence.
    /// </summary>
    const string _state_landlord_category = "landlord";
    const string _state_landlord_here = "here";
    const string _state_landlord_not_here = "not-here";

    #endregion

    protected override bool isVerbose ()
    {
        return base.isVerbose () || Terbosity.IsToggled (TerbositySection.village);
    }

    public SignatureBuilding BuildingSignature => signature as SignatureBuilding;

    #region save tint

    [SerializeField]
    List<SpriteRenderer>
        tintables;

    /// <summary>
    /// Child sprite renderers whose object name ends with this suffix are collected as tintable.
    /// </summary>
    public const string _tint_suffix = "_color";

    #endregion

    #region building activity

    public OisterActivityBuilding activity;
    public bool HasActivity => activity != null;

    #endregion

    /// <summary>
    /// Requires both an activity and a landlord assigned to it.
    /// </summary>
    public bool HasLandlordInPlace => HasActivity && activity.HasLandlordAssigned;

    #region popcorn
    /// <summary>
    /// popcorn unfortunately require a on and off at their level,
    /// and not a inbetween disabled towbe like activities :/
    /// </summary>
    
    [SerializeField] [ReadOnly] Popcorn popcorn; 

    #endregion

    protected override void build ()
    {
        base.build ();

        // multiple instance might be a flag though
        if (BuildingSignature.canHaveMultipleInstances)
        {
            // Buildings that allow several instances get a random suffix from 0 to 999998, so two
            // copies can still share a name by chance.
            name += "_" + UnityEngine.Random.Range (0, 999999);
        }
    }

    protected override void validate (bool force = false)
    {
        base.validate (force);

        // debug visuals
        var debugVis = WrapperAppearanceVisual.getVisualPivot(transform)
        .Find("state_active");
        // If the "state_active" child under the visual pivot is inactive, it is switched on and
        // the object is marked dirty.
        if (debugVis != null && !debugVis.gameObject.activeSelf) {
            debugVis.gameObject.SetActive(true);
            setSpecificDirty(debugVis, false);
            setDirty ("");
        }

        // Tintables are collected when forced or when the list is null or empty.
        if (force || tintables == null || tintables.Count <= 0)
        {
            FetchTintables ();
            if (tintables.Count > 0)
                setDirty ("");
        }
    }

    protected override void validateSource (bool force)
    {
        base.validateSource (force);

        // The popcorn and activity lookups include inactive children and mark the object dirty
        // when something is found.
        if (popcorn == null | force)
        {
            popcorn = GetComponentInChildren<Popcorn> (true);
            if (popcorn != null)
                setDirty ("");
        }

        // On a forced validation, any 2D collider under Visual/state_ghost is reported as an
        // error.
        if (force && transform.Find ("Visual").Find ("state_ghost").GetComponentsInChildren<Collider2D> (true).Length != 0)
        {
            Debug.LogError ("state ghost must NOT have colliders @" + name, this);
        }

        if (!HasActivity | force)
        {
            activity = GetComponentInChildren<OisterActivityBuilding> (true);
            if (HasActivity)
                setDirty ("");
        }
    }

    protected override void reactMaterialize ()
    {
        base.reactMaterialize ();

        TinyFacebook.sub<OisterBuilding> (this);
    }

    protected override void reactDematerialize ()
    {
        base.reactDematerialize ();

        // The popcorn is dematerialized with the building, and the building goes back to the
        // building factory for reuse.
        popcorn?.dematerialize ();
        FactoriesMgr.getFactory<FactoryBuilding> ().recycle (this);
    }

    /// <summary>
    /// Also overrides the type check in the base class, with the same result.
    /// </summary>
    public override bool IsRemovable () => false;

    public override bool IsCustomizable ()
    {
        if (canBeColorized ()) return true;

        return base.IsCustomizable ();
    }

    protected override void setupInternal ()
    {
        base.setupInternal();

        // Preexisting placement is not supported for buildings and only logs an error.
        if (Preexist) {
            Debug.LogError("cannot use preexist building anymore", this);
        }

        if (HasActivity) {
            // Landlord presence changes from the activity are routed to reactLordPresence.
            activity.onLordPresence += reactLordPresence;
        }
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
    }

    #region visual

    public override void setConstructed ()
    {
        base.setConstructed ();

        // Restores the tint and variant saved in this building's blob, after the base has marked
        // it constructed.
        setTint (save.tintIndex);
        setVariant (save.variant);

        if (HasActivity) {
            activity.onBuildingPlaced ();
        }
    }

    void setBuildingChangelingState (bool hasLandlord)
    {
        // Selects the "here" or "not-here" sub-state inside the landlord category of the active
        // visual state.
        var sub = hasLandlord ? _state_landlord_here : _state_landlord_not_here;
        Appearance.toggleVisualState (
            BuildableVisualState.active.ToString (),
            sub,
            _state_landlord_category
        );
    }

    public override void onMiomeUnloadEarly ()
    {
        popcorn?.onMiomeUnloadEarly ();
    }

    #endregion

    #region cleanup

    protected override void onDestroy ()
    {
        base.onDestroy ();

        FactoriesMgr.getFactory<FactoryBuilding> ().destroy (this);
    }

    #endregion

    #region event actions

    public bool hasLandlordAsTarget (BrainCritterTiny tiny)
    {
        if (!HasActivity) return false;
        if (!activity.HasLandlordAssigned) return false;
        // Compares against the landlord actually assigned, and is false when none is.
        return activity.Landlord.signature.compare (tiny.signature);
    }

    public bool hasLandlordAsTarget (SignatureTiny st)
    {
        if (!HasActivity) return false;
        // Compares against the activity's own tiny signature and does not require a landlord to be
        // assigned.
        return activity.TinySignature.compare (st);
    }

    void reactLordPresence (bool presence)
    {
        // Presence events that arrive before delayed setup is finished are ignored.
        if (!IsReadyDelayed) return;

        setBuildingChangelingState (presence);

        // Looks for a lantern activity across all registered buildings, not only this one.
        var lant = getActivity <OisterActivityLantern> ();
        if (lant != null) {
            lant.onBuildingCountChanged (this);
        }

        if (presence) {
            if (popcorn != null && HasActivity) {
                // @HACK @DEBUG init popopopo each lord assigned
                if (popcorn.IsReadyDelayed && !popcorn.isMaterialized ()) popcorn.materialize ();

                // The popcorn is bound only when a landlord is assigned; on absence the landlord
                // is unlinked and the popcorn stopped.
                if (activity.HasLandlordAssigned)
                    popcorn.bind (null);
            }
        } else {
            if (popcorn == null) return;

            if (HasActivity && activity.HasLandlordAssigned)
                popcorn.unlinkFactoObject (activity.Landlord);
            popcorn.stop ();
        }
    }

    public void callPopcornMarker (string iso)
    {
        if (popcorn == null)
        {
            Debug.LogWarning (getStamp () + " building.popcorn null ?", this);
            return;
        }

        // Returns without a warning when the popcorn is not bound; a missing reactor only logs a
        // warning and the marker is still executed.
        if (!popcorn.IsBinded) return;

        var reactor = popcorn.reacPortal;
        if (reactor == null)
            Debug.LogWarning (getStamp () + " reac null ?", this);

        new TicoutTimelineJumpMarker
        {
            markerIso = iso,
            portalReactor = reactor
        }.Execute ();
    }

    #endregion

    #region misc

    public override string stringify ()
    {
        var o = base.stringify ();

        o += stringifyFormatStatus (signature != null, "signature");
        if (signature != null) {
            o += "\nsignature:" + signature;
        }

        o += stringifyFormatStatus (activity != null, "activity");
        o += stringifyFormatStatus (HasLandlordInPlace, _state_landlord_category);

        return o;
    }

    protected override void drawGizSelec ()
    {
        base.drawGizSelec ();
        Gizmos.DrawSphere (transform.position, .1f);
    }

    #endregion

    #region static

    public static OisterBuilding getBuilding (SignatureBuilding sign)
    {
        foreach (var building in TinyFacebook.getGroup<OisterBuilding>())
        {
            // Logs each comparison and returns the first building whose signature matches.
            Debug.Log ("?" + building.signature + " vs " + sign);
            if (building.signature.compare (sign))
                return building;
        }
        return null;
    }

    public static T getActivity <T>() where T : OisterActivityBuilding
    {
        foreach (var building in TinyFacebook.getGroup<OisterBuilding>())
        {
            // Uses Unity's object-to-bool conversion on the cast, so the first building whose
            // activity is of type T wins; default is null.
            if (building.activity as T)
                return (T) building.activity;
        }
        return default (T);
    }
    #endregion

    public override string stringifyOneLiner ()
    {
        return base.stringifyOneLiner ()+
            (HasActivity ? " activity:"+ activity.name : string.Empty);
    }

    #region save

    /// <summary>
    /// The blob is created by createBlob, so it is null until the save system has assigned it.
    /// </summary>
    OisterBuildingSaveData save => SaveBlob as OisterBuildingSaveData;
    public override fwp.save.iTinyBlob createBlob()
    {
        return new OisterBuildingSaveData(this);
    }

    [Serializable]
    public class OisterBuildingSaveData : TaveBlobBase
    {
        public string context = string.Empty;
        public string variant = string.Empty;
        public int tintIndex;
        public HashSet<string> connectedBuildings;

        public OisterBuildingSaveData(iSaveSerializer serializer) : base(serializer)
        {
            if (serializer is Component track)
            {
                // Records the component's type and object name, for example "OisterBuilding.mill",
                // shown by stringify.
                context += track.GetType() + "." + track.name;
            }
        }

        protected override string stringify () {
            return $"{base.stringify ()} {context} variant:{variant} tint:{tintIndex}";
        }
    }

    public void setVariant (string name)
    {
        // The variant is stored even when Appearance is missing or the name is empty; only
        // non-empty names switch the visual.
        save.variant = name;
        if (Appearance != null && !string.IsNullOrEmpty (save.variant))
            Appearance.toggleVisualState (
                BuildableVisualState.active.ToString (),
                "variant-" + save.variant,
                "variant"
            );
    }

    /// <summary>
    /// Any variants declared on the signature count, even if none is selected.
    /// </summary>
    public bool hasVariants () => BuildingSignature.variants.Length != 0;

    public string getCurrentVariant () => save.variant;

    #region tintable and save setting for it

    void FetchTintables ()
    {
        if (tintables == null)
            tintables = new List<SpriteRenderer> ();

        // Adds to the existing list without clearing it and includes inactive children.
        foreach (var sprite in transform.GetComponentsInChildren<SpriteRenderer> (true))
        {
            if (sprite.transform.name.EndsWith (_tint_suffix))
                tintables.Add (sprite);
        }
    }

    public bool canBeColorized ()
    {
        // Needs both a palette on the signature and at least one tintable sprite.
        if (BuildingSignature.palette == null) return false;
        return tintables.Count > 0;
    }

    public void setTint (int tintIndex)
    {
        save.tintIndex = tintIndex;

        // Index 0 means the signature's default tint; higher indices are shifted by one into the
        // palette, so index 2 uses palette.colors[1].
        var color = save.tintIndex == 0 ? BuildingSignature.tintDefault : BuildingSignature.palette.colors[tintIndex - 1];

        foreach (var tintable in tintables)
        {
            tintable.color = color;
        }
    }

    public int getCurrentTintIndex () => save.tintIndex;

    #endregion

    #endregion
}
