/*
 * Opens the selection wheel overlay on a BL press once leader swap is unlocked and a save exists.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DalteLix.Singleton;

using Object = UnityEngine.Object;

public class SelectableTiniesManagement : SelectableToggleOverlay
{
    protected override bool isFeatureAvailable()
    {
        // The leader-swap unlock is checked first and logged when locked, and the save check in
        // the base follows.
        if (!GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.leaderSwap))
        {
            Debug.LogWarning("leader swap LOCKED");
            return false;
        }

        return base.isFeatureAvailable();
    }

    protected override bool SolveOpeningButton(InputButtons button)
    {
        return button == InputButtons.BL;
    }


    private bool SelectionIsTiny()
    {
        return TinySelector.instance.getCurrentControllable() is BrainCritterTiny;
    }

    protected override TiniesOverlays OverlayToOpen()
    {
        return TiniesOverlays.wheelSelection;
    }
}
