/*
 * Drives a placeable village object through its hidden, ghost, constructing and active visual
 * states and keeps its save blob, preset slot and findability in step with them. The static
 * execLoad and execPlace coroutines fetch an instance from the factory, wait until it is ready and
 * materialized, attach it to a preset slot, then either finish it at once or play the construction
 * animation before setConstructed. setConstructed and Unplace are the two ends of a placement: one
 * marks the blob constructed and unlocks dependencies, the other frees the slot, clears the flag
 * and dematerializes. OisterBuildableMember lets child touchables find their owning buildable.
 */
using System.Collections;
using System.Collections.Generic;
using DalteLix.Chronos;
using fwp.industries;
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;
using UnityEngine.Playables;

public class OisterBuildable :
    OisterBase,
    iTiniesFactoryObject,
    IFacebook
{
    /// <summary>
    /// Source of identity, display name, meta type and dependency unlocking; most members read it
    /// without a null check, so it must be assigned before build runs.
    /// </summary>
    public SignatureBuildable signature;

    [Tooltip ("bbox for interactions")]
    [SerializeField]
    BoundingBoxBounds bbox;

    [SerializeField]
    [Tooltip ("bbox used for decorator cursor")]
    BoundingBoxBounds bboxCursor;

    [SerializeField]
    [ReadOnly]
    bool hasValidPosition;

    [SerializeField]
    [ReadOnly]
    BuildableVisualState _vState;

    [Tooltip ("where merlie is teleported on constructed")]
    public Transform onPlacedSpawn;

    protected override bool isVerbose ()
    {
        return base.isVerbose () || Terbosity.IsToggled (TerbositySection.construction);
    }

    public string UiName
    {
        get {
            return signature.ui.DisplayNameLocalized;
        }
    }

    public BoundingBoxBounds getBbox ()
    {
        return bbox;
    }

    public bool HasBbox => bbox != null;
    public Bounds RelativeBounds => bbox.bbLocal;
    public Bounds AbsoluteBounds => bbox.bbWorld;

    BuildableVisualState VState
    {
        // Materializes first so Appearance exists, toggles the state named after the enum value,
        // and for ghost also picks a sub-state from hasValidPosition. The bbox is usable only in
        // the active state, so ghosts and constructing objects cannot be found by interactions.
        set {
            if (!isMaterialized ())
                materialize ();

            _vState = value;
            Appearance.toggleVisualState (_vState.ToString ());

            switch (_vState)
            {
                case BuildableVisualState.ghost:
                    var sub = hasValidPosition ? "valid" : "notallowed";
                    Appearance.toggleVisualState (
                        BuildableVisualState.ghost.ToString (),
                        sub, "");
                    break;
                case BuildableVisualState.active:
                    break;
            }

            setFindable (_vState == BuildableVisualState.active);
        }
    }

    public bool IsConstructionBusy
    {
        // True from the start of construction onward: both the constructing and the active
        // (constructed) states count as busy.
        get {
            if (IsStateConstructing) return true;
            if (IsStateConstructed) return true;
            return false;
        }
    }

    public bool IsStateConstructing => _vState == BuildableVisualState.constructing;
    public bool IsStateConstructed => _vState == BuildableVisualState.active;

    public bool IsBuilding => Is (MetaType.building);

    public bool Is (MetaType meta)
    {
        return signature.isMeta (meta);
    }

    public virtual bool IsRemovable ()
    {
        // Building subclasses can never be removed; every other buildable can unless a subclass
        // overrides this.
        return this switch
        {
            OisterBuilding _ => false,
            _ => true
        };
    }

    public virtual bool IsCustomizable ()
    {
        return false;
    }

    #region save

    public string GetCandidateName ()
    {
        return signature.IdentitySub;
    }

    // check anyway maybe better to not bother
    public override string GetSerialUid ()
    {
        // Falls back to regenerating the serial only when the buffered id is null or empty.
        var suid = serial.GetSUIDBuffered ();
        if (string.IsNullOrEmpty (suid)) suid = RegenBuildingSerial ();
        return suid;
    }

    string RegenBuildingSerial ()
    {
        // Forces the serial into the "village_common" miome and a fresh suffix, then reads the id
        // again with the buffer refreshed.
        serial.miome = "village_common";
        serial.regenSuffix ();
        // probably not a mentor miome regen
        return serial.GetSUIDBuffered (true);
    }

    #endregion

    protected override void build ()
    {
        base.build ();

        // The object name combines meta and sub identity, for example a building meta with sub
        // "mill" gives "building_mill".
        name = $"{signature.IdentityMeta}_{signature.IdentitySub}";

        if (signature.IsCodex)
        {
            // Codex entries keep their x and z but are put at y = -1000.
            transform.position = new Vector3 (transform.position.x, -1000, transform.position.z);
        }

        TinyFacebook.sub<OisterBuildable> (this);
    }

    protected override void setupInternal ()
    {
        base.setupInternal ();
        // Every instance starts hidden, which through the VState setter also materializes it and
        // makes its bbox unusable.
        VState = BuildableVisualState.hidden;
    }

    #region decorator

    public BoundingBoxBounds getDecoratorCursorBox ()
    {
        // Uses the dedicated cursor box when one is assigned, otherwise the interaction bbox.
        return bboxCursor != null ? bboxCursor : getBbox ();
    }

    public void setFindable (bool flag)
    {
        bbox.setUsable (flag);
    }

    public bool DoDecoratorOverlap (Vector2 position)
    {
        var box = getDecoratorCursorBox ();
        // Returns false when no box exists or the box is disabled, so hidden, ghost and
        // constructing objects never report an overlap.
        if (box == null) return false;

        // bbox is disable
        if (!box.isUsable ()) return false;

        return box.contains (position);
    }

    #endregion

    /// <summary>
    /// public view state setters are used by placer and potentially by construction manager
    /// </summary>

    protected override void reactMaterialize ()
    {
        base.reactMaterialize ();

        TinyFacebook.sub<OisterBuildable> (this);
    }

    public void setStateGhosting (bool validPosition = true)
    {
        // Must be set before VState, because the setter reads it to pick the ghost sub-state.
        hasValidPosition = validPosition;

        VState = BuildableVisualState.ghost;
        setFindable (false);
    }

    public void setConstructing ()
    {
        VState = BuildableVisualState.constructing;

        // The director is looked up on the pivot of the state just activated, so the constructing
        // visual must carry it for the animation wait to apply.
        PlayableDirector animPlayer = Appearance.ActiveStatePivot.GetComponent<PlayableDirector> ();

        StartCoroutine (WaitForEndOfConstruction (animPlayer));
    }

    IEnumerator WaitForEndOfConstruction (PlayableDirector animPlayer)
    {
        // With a director of non-zero length it waits for playback to reach the end; a zero-length
        // director adds no wait; with no director it waits a fixed 0.65 seconds.
        if (animPlayer != null)
        {
            if (animPlayer.duration != 0)
            {
                yield return new WaitUntil (() => animPlayer.time >= animPlayer.duration);
            }
        }
        else
        {
            yield return new WaitForSeconds (.65f);
        }

        yield return new WaitUntil (() => IsReadyDelayed);
        yield return null; // one more frame for wrapper to react

        // Reached only after the object reports IsReadyDelayed and one further frame has passed.
        setConstructed ();
    }

    public virtual void setConstructed ()
    {
        // Activates the object, makes it findable, records it as constructed in the encyclopedia
        // save, unlocks dependent signatures and notifies the construction manager, in that order.
        Terbosity.flow ("buildable", $"{name}:construct-ed");
        VState = BuildableVisualState.active;
        setFindable (true);

        // find data save
        var save = SaveViewEncyclopedia.getBuildableBlob (signature);

        // is it already flagged constructed?
        if (!save.constructed)
        {
            // The active save is marked dirty only on the first construction, so reconstructing an
            // already flagged buildable writes nothing.
            save.constructed = true;
            SaveMgr.SaveActive.setDirty ("buildling:" + signature);
        }

        // unlock dependencies
        signature.unlockDependencies ();

        // trigger unlock? ui or other unlocked reactions
        TiniesConstructionManager.instance.onSomethingConstructed (this);
    }

    public void Unfocus ()
    {
        dematerialize ();
    }

    public void Unplace ()
    {
        // Only constructed objects can be unplaced; any other state logs an error and leaves
        // everything unchanged.
        if (!IsStateConstructed)
        {
            Debug.LogError ("don't call unplace on unconstructed buildlings");
            return;
        }

        VState = BuildableVisualState.hidden;

        var blob = SaveViewEncyclopedia.getBuildableBlob (signature);

        // A slot index of -1 means no preset slot is held; otherwise the preset at that index is
        // released and the blob forgets it.
        if (blob.slot > -1)
        {
            var slotMeta = TiniesConstructionManager.instance?.presets
            .get (signature.IdentityMeta, blob.slot);
            slotMeta?.unplace ();

            blob.slot = -1;
        }

        blob.constructed = false;

        SaveMgr.SaveRuntime
        .setDirty (signature.IdentitySub + ".removed");

        // Subclasses clear their own data here, before the object is dematerialized.
        reactUnplace ();

        dematerialize ();

        // Placement changed what can be interacted with, so interactions are evaluated again.
        OisterActivityTrigger.eventEvalInteract ();
    }

    protected virtual void reactUnplace ()
    {

    }

    public void reactSlotPlacement (ConstructionPresetPosition newSlot)
    {
        // Buildings get their position from a building preset in FetchSlot, so their saved slot
        // index is never written.
        if (signature.IdentityMeta == MetaType.building) return;

        // search of save slot data
        var saveData = SaveViewEncyclopedia.getBuildableBlob (signature);

        // no slot = limbo storage
        var newIndex = newSlot == null ? -1 : newSlot.Index;

        // A null slot stores -1, which FetchSlot later reads as having no slot.
        saveData.slot = newIndex;
        SaveMgr.SaveActive.setDirty ("buildable.slot@" + newIndex);
    }

    #region debug

    public override string stringifyOneLiner ()
    {
        var o = base.stringifyOneLiner ();
        if (HasBbox)
            o += " +BBOX";
        else
            o += " -BBOX";
        return o;
    }

    #endregion

    #region exec

    public static IEnumerator execLoad (
        TinyIdentity id,
        System.Action<OisterBuildable> onFetched)
    {
        OisterBuildable buildable = null;
        bool fetched = false;

        // The first callback keeps the element only if it is an OisterBuildable; the second sets
        // the flag this coroutine waits on.
        GuardianFactory.Instance.request (
            id,
            elmt =>
            {
                buildable = elmt as OisterBuildable;
                if (buildable == null)
                {
                    Debug.LogError ($"no building return by facto for id: {id}");
                    return;
                }
            },
            elmt => fetched = true
        );

        yield return new WaitUntil (() => fetched);

        // On a failed cast onFetched is never called.
        if (buildable == null) yield break;

        if (!buildable.isMaterialized ()) buildable.materialize ();

        onFetched?.Invoke (buildable);
    }

    /// <summary>
    /// calling this assume the building IS going to be placed in a moment, which then means
    /// we prepare a slot in the tavern for it (when available)
    /// </summary>

    public static IEnumerator execPlace (
        TinyIdentity id,
        bool instant,
        System.Action<OisterBuildable> onPlaced)
    {
        OisterBuildable target = null;
        // execLoad runs to completion inside this coroutine, so the target has been materialized
        // by the time it returns.
        yield return execLoad (id, o => target = o);

        // ensure it's instantiated
        yield return new WaitUntil (() => target != null);

        // and all its dependency are resolved
        yield return new WaitUntil (() => target.IsReadyDelayed);

        // check that its materialized
        yield return new WaitUntil (() => target.isMaterialized ());

        // A missing slot only logs an error; the object is still constructed and onPlaced is still
        // called.
        var slot = target.FetchSlot ();

        if (slot == null)
            Debug.LogError (" /! no slot for " + target);
        else
            slot.placeTo (target);

        // Instant placement skips the animation and its wait and calls setConstructed directly.
        if (instant)
            target.setConstructed ();
        else
            target.setConstructing ();

        onPlaced?.Invoke (target);
    }

    public ConstructionPresetPosition FetchSlot ()
    {
        // Buildings resolve their preset from their full identity instead of a saved index.
        if (signature.IdentityMeta == MetaType.building)
        {
            return TiniesConstructionManager.instance
            .presets
            .getBuildingPreset (signature.Identity);
        }

        // search of save slot data
        var saveData = SaveViewEncyclopedia.getBuildableBlob (signature);

        // no slot? > limbo storage?
        if (saveData.slot < 0) return null;

        // Non-building buildables use the slot index saved in their encyclopedia blob; a negative
        // index returns null with no error.
        var slots = TiniesConstructionManager.instance.presets.getSlots (signature.IdentityMeta);
        if (slots == null)
        {
            Debug.LogError ($"no slots <{signature.IdentityMeta}>");
            return null;
        }
        else if (slots.Length == 0 || slots.Length <= saveData.slot)
        {
            Debug.LogError ($"wrong index #{saveData.slot} saved for x{slots.Length} possible slots <{signature.IdentityMeta}>");
            return null;
        }

        return slots [saveData.slot];
    }

    #endregion
}

public abstract class OisterBuildableMember : OisterTouchable
{
    [SerializeField]
    protected OisterBuildable buildable;

    /// <summary>
    /// True only while the owning buildable is in the active state, not while it is a ghost or
    /// under construction.
    /// </summary>
    public bool IsPlaced => buildable != null && buildable.IsStateConstructed;

    #region BUILDABLE MEMBER

    protected override void build ()
    {
        base.build ();
    }

    protected override void validate (bool force = false)
    {
        base.validate (force);

        // The non-short-circuit OR evaluates both sides; a forced validate looks the owner up
        // again in the parents.
        if (buildable == null | force)
        {
            buildable = GetComponentInParent <OisterBuildable> ();
            if (buildable == null)
            {
                setDirty ("");
            }
        }
    }

    #endregion
}
