/*
 * Gathers construction slots from child objects and answers which slot to use: the first free slot
 * of a kind, the next free slot in a direction, or a slot found by position, name suffix, kind and
 * index, or building identity. Only flower and sculpture have slot lists; other kinds log an error
 * and give null or -1. After village serialization every unoccupied slot is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using fwp.verbosity;

public class ConstructionPresets : TiniesVillageObject
{
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Construction;
    }

    [SerializeField] ConstructionPresetPosition[] presets;

    /// <summary>
    /// Refills the slot array from children when it is empty or when forced, so slots added later
    /// need a forced pass.
    /// </summary>
    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if ((presets == null || presets.Length == 0) || force) {
            presets = GetComponentsInChildren<ConstructionPresetPosition>();
            setDirty();
        }
    }

    protected override void onVillageSerialized()
    {
        base.onVillageSerialized();
        hideUnassigned();

        if (presets.Length == 0)
        {
            Debug.LogError("no presets ?");
        }
    }


    /// <summary>
    /// Returns -1 both for an unsupported kind and for a slot missing from that kind's list.
    /// </summary>
    public int GetIndex(MetaType meta, ConstructionPresetPosition instance)
    {
        var slots = getSlots(meta);
        if (slots == null) { return -1; }
        return slots.ToList().IndexOf(instance);
    }

    void hideUnassigned()
    {
        foreach (var preset in presets)
        {
            preset.clear();
        }
    }

    /// <summary>
    /// First slot in child order that is not occupied, skipping null entries; null when all are
    /// taken.
    /// </summary>
    public ConstructionPresetPosition getFirst(MetaType meta)
    {
        var slots = getSlots(meta);
        if (slots == null) { return null; }
        foreach (var slot in slots)
        {
            if (slot == null) continue;
            if (slot.IsFilled == false) return slot;
        }
        return null;
    }
         
    /// <summary>
    /// Steps through the slots by direction and skips occupied ones, falling back to current when
    /// it walks off either end. Example: slots [A filled, B free, C filled] with current null and
    /// direction +1 gives B; from B with -1 it passes A, runs off the start and returns B. A
    /// direction of 2 skips every other slot.
    /// </summary>
    public ConstructionPresetPosition getNextAvailable(MetaType meta, int direction, ConstructionPresetPosition current = null)
    {
        if (direction == 0) {
            Debug.LogWarning("no direction ?");
            return current;
        }
        var slots = getSlots(meta);
        if (slots == null) {
            Debug.LogWarning("no slots ?");
            return null;
        }

        var ni = -1;    // starts before the first slot if current is null.
        if (current != null)
        {
            ni = slots.ToList().IndexOf(current);
        }
        ConstructionPresetPosition next = null;
        do
        {
            ni += direction;
            if (ni < 0 || ni >= slots.Length)
            {
                next = null;
            }
            else
            {
                next = slots[ni];
            }
        } while (next != null && next.IsFilled);

        if (next == null)
        {
            return current;
        }
        return next;
    }

    public ConstructionPresetPosition[] getSlots(MetaType meta)
    {
        switch (meta)
        {
            // Each call builds a new array by filtering all presets.
            case MetaType.flower:       return getFlowers();
            case MetaType.sculpture:    return getSculptures();
            default: Debug.LogError("not implem : "+ meta); return null;
        }
    }

    ConstructionPresetPosition[] getSculptures()
    {
        var toRet = new List<ConstructionPresetPosition>();
        foreach (var presetSlot in presets)
        {
            if (presetSlot.sculpture) toRet.Add(presetSlot);
        }
        return toRet.ToArray();
    }

    ConstructionPresetPosition[] getFlowers()
    {
        var toRet = new List<ConstructionPresetPosition>();
        foreach (var presetSlot in presets)
        {
            if (presetSlot.flower) toRet.Add(presetSlot);
        }
        return toRet.ToArray();
    }

    public ConstructionPresetPosition get(Vector2 position)
    {
        foreach (var presetSlot in presets)
        {
            if (presetSlot.match(position))
            {
                return presetSlot;
            }
        }
        return null;
    }

    /// <summary>
    /// Suffix match on the GameObject name; the first preset in child order wins.
    /// </summary>
    public ConstructionPresetPosition get(string pivotEndName)
    {
        foreach (var presetSlot in presets)
        {
            if (presetSlot.name.EndsWith(pivotEndName))
            {
                return presetSlot;
            }
        }
        return null;
    }

    /// <summary>
    /// Index is computed per preset through the manager instance, and a preset with neither flag
    /// nor building throws when its Meta is read.
    /// </summary>
    public ConstructionPresetPosition get(MetaType meta, int index)
    {
        foreach (var preset in presets)
        {
            if (preset.Meta == meta && preset.Index == index)
            {
                return preset;
            }
        }
        Debug.LogWarning("can't : locate preset position for "+ meta +"&"+index);
        return null;
    }

    /// <summary>
    /// Only building slots are compared; the first identity match in child order is returned.
    /// </summary>
    public ConstructionPresetPosition getBuildingPreset(TinyIdentity id)
    {
        foreach (var preset in presets)
        {
            if (preset.IsBuilding)
            {
                if (preset.building.Identity.compare(id)){
                    return preset;
                }
            }
        }
        Debug.LogWarning("buildling.preset :\tcould not find preset position for : "+id);
        return null;
    }
}
