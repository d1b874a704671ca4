/*
 * Marks a scene slot where a building, flower or sculpture can go. It reports its kind and its
 * index among slots of that kind, moves a buildable onto its own transform, and remembers the
 * buildable placed in it so that an occupied slot refuses to be hidden.
 */
using UnityEngine;

public class ConstructionPresetPosition : TiniesAtom
{
    [Header("filter setup")]
    public SignatureBuilding building;
    public bool flower;
    public bool sculpture;

    /// <summary>
    /// Flags take precedence in the order flower, then sculpture, then the building's meta; with
    /// neither flag set and no building, the null building is dereferenced.
    /// </summary>
    public MetaType Meta
    {
        get
        {
            if (flower)
                return MetaType.flower;
            if (sculpture)
                return MetaType.sculpture;
            return building.IdentityMeta;
        }
    }

    public bool IsBuilding
    {
        get
        {
            return this.building != null;
        }
    }

    /// <summary>
    /// Resolved through the manager instance's presets, which only list flower and sculpture slots,
    /// so a building slot gets -1.
    /// </summary>
    public int Index { 
        get
        {
            return TiniesConstructionManager.instance.presets.GetIndex(Meta, this);
        }
    }

    //  objet have be constructed here
    [SerializeField]    OisterBuildable placed;
    public bool IsFilled
    {
        get
        {
            return placed != null;
        }
    }
    /// <summary>
    /// Matches when this transform lies within 0.01 units of the position.
    /// </summary>
    public bool match(Vector2 position)
    {
        var sub = Vector2.Distance(this.transform.position, position);
        return sub < .01f;
    }

    public ConstructionPresetPosition activate()
    {
        this.gameObject.SetActive(true);
        return this;
    }

    /// <summary>
    /// removes the placeholding
    /// </summary>
    public void unplace()
    {
        placed = null;
        clear();
    }

    /// <summary>
    /// An occupied slot stays active and only logs a warning; only empty slots are deactivated.
    /// </summary>
    public void clear()
    {
        if (IsFilled)
        {
            Debug.LogWarning("can't clear : has construction present");
            return;
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Aligns and shows the slot without recording the buildable, so IsFilled stays unchanged.
    /// </summary>
    public void ghostTo(OisterBuildable buildable)
    {
        alignTo(buildable);
    }

    public void placeTo(OisterBuildable buildable)
    {
        if (buildable == null)
        {
            Debug.LogError("must give buildable for slot");
            return;
        }
        // Placing the same buildable again returns before alignment, so reactSlotPlacement runs
        // once per new buildable.
        if (placed != null && placed == buildable)
        {
            return;
        }

        placed = buildable;
        alignTo(buildable);

        // react to this construction being placed at this slot
        placed.reactSlotPlacement(this);
    }

    public void alignTo(OisterBuildable buildable)
    {
        buildable.position = this.transform.position;
        activate();
    }

    public override string stringify()
    {
        var snip = base.stringify();
        snip += stringifyFormatStatus(IsBuilding, "Building?");
        if (IsBuilding)
        {
            snip += "\nslot for building : " + building;
        }
        snip += stringifyFormatStatus(flower, "Flower?");
        snip += stringifyFormatStatus(sculpture, "Sculpture?");

        return snip;
    }
}
