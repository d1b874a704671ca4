/*
 * A BL press opens the village incarnation map overlay, but only after the incarnation village
 * feature is unlocked and the base save check passes.
 */
using UnityEngine;

public class SelectableIncarnation : SelectableToggleOverlay
{
    protected override bool SolveOpeningButton(InputButtons button)
    {
        return button == InputButtons.BL;
    }

    protected override TiniesOverlays OverlayToOpen()
    {
        return TiniesOverlays.mapIncarnation;
    }

    protected override bool isFeatureAvailable()
    {
        // The unlock is checked before the save check in the base, and a locked feature is logged.
        if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageIncarnation))
        {
            Debug.LogWarning("save.feature.locked");
            return false;
        }

        return base.isFeatureAvailable();
    }
}
