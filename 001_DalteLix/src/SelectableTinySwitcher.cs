/*
 * Cycles control through the tiny team with the triggers, the left one stepping back and the right
 * one forward, and skips members that are not selectable. Switching needs the leader-swap feature
 * and a tiny in the controllables queue.
 */
using System;
using System.Linq;

using UnityEngine;

using DalteLix;
using DalteLix.Singleton;

public class SelectableTinySwitcher : SelectableInputReactor
{
    protected override void OnTriggerLeftDown()
    {
        base.OnTriggerLeftDown();

        if (!CanSwitch())
        {
            return;
        }

        Switch(-1);
    }

    protected override void OnTriggerRightDown()
    {
        base.OnTriggerRightDown();

        if (!CanSwitch())
        {
            return;
        }

        Switch(1);
    }

    protected override bool isFeatureAvailable()
    {
        if (!GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.leaderSwap))
        {
            Debug.LogWarning("leader swap LOCKED");
            return false;
        }

        return base.isFeatureAvailable();
    }

    private bool CanSwitch()
    {
        if (!isFeatureAvailable())
        {
            Debug.LogWarning("!allow : leader swap locked"); 
            return false;
        }

        // only tinies to swap
        if (TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>() == null)
        {
            return false;
        }

        return true;
    }

    private void Switch(int direction)
    {
        var critter = GetNextSelectable(direction);
        // The current tiny is passed again when no other member qualifies.
        TinySelector.instance.setControllableSelection(critter);
    }

    /// <summary>
    /// Recursive search that widens the offset by one step per unselectable member. With 3 members,
    /// current index 1 and offset 1, index 2 is tried first; offset 2 gives index 0, offset 3 wraps
    /// back to index 1, and offset 4 exceeds the count, so the current tiny is returned.
    /// </summary>
    private BrainCritterTiny GetNextSelectable(int offset)
    {
        var currentSelection    = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        var indexOfCurrentCritter = Singleton<TinyTeam>.instance.GetIndexOf(currentSelection);

        // if loop, return self
        if (Mathf.Abs(offset) > Singleton<TinyTeam>.instance.Count)
        {
            return currentSelection;
        }

        // error
        if (indexOfCurrentCritter == -1)
        {
            return currentSelection;
        }

        // Mathf.Repeat also wraps negative values: index 0 with offset -1 in a team of 4 gives 3.
        var newIndex = (int) Mathf.Repeat(indexOfCurrentCritter + offset, Singleton<TinyTeam>.instance.Count);

        var newSelection = Singleton<TinyTeam>.instance[newIndex];

        if (!newSelection.IsSelectable())
        {
            return GetNextSelectable(offset + (int)Mathf.Sign(offset));
        }

        return newSelection;
    }
}
