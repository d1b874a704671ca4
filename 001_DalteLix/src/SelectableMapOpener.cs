/*
 * Opens the world map on a RETURN press after placing the player cursor on the controlled critter.
 * Input is refused while the metro map overlay or the pause overlay is open, and opening also
 * needs a save and the unlocked map feature.
 */
using System;

using UnityEngine;

public class SelectableMapOpener : SelectableInputReactor
{
    protected override Type[] GetOverlayBlockerTypes()
    {
        return new Type[]
        {
            typeof(OverlayMapMetro),
            typeof(OverlayPause)
        };
    }

    protected override bool isFeatureAvailable()
    {
        if (!base.isFeatureAvailable())
        {
            return false;
        }

        return GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.map);
    }

    public override bool onButton(InputButtons type, bool status)
    {
        if (!CanInput())
        {
            return false;
        }

        // Only a press (status true) opens the map; releases and other buttons fall through to the
        // base, which returns false.
        if (type == InputButtons.RETURN && status)
        {
            doOpenMap();
            return true;
        }

        return base.onButton(type, status);
    }

    private void doOpenMap()
    {
        if (!isFeatureAvailable())
        {
            Debug.LogWarning("!allow : map feature is NOT AVAILABLE");
            return;
        }
        
        if (DalteLix.Map.Map.instance == null)
        {
            Debug.LogWarning("map instance missing");
            return;
        }

        var playerLayer = DalteLix.Map.Map.instance.GetLayerOfType<DalteLix.Map.PlayerMapLayer>();

        // A missing player layer is only logged, and the map still opens without moving the
        // cursor.
        if (playerLayer == null)
        {
            Debug.LogWarning("can't setup player cursor, player layer is missing");
        }

        // setup cursor
        var critter = TinySelector.instance.getCurrentControllable() as BrainBase;
        
        // Without a BrainBase controllable there is no position to aim the cursor at, so the map
        // stays closed.
        if (critter == null)
        {
            Debug.LogWarning("null selection ? can't open map");
            return;
        }

        if (playerLayer != null)
        {
            playerLayer.MovePlayerCursorTo(critter.position);
        }


        DalteLix.Map.Map.instance.Open();

        CommonUiMgr.instance?.onReevalUi();
    }

    public override string stringify()
    {
        return base.stringify() + 
               stringifyFormatStatus(isAbsorb(), "absorb") +
               stringifyFormatStatus(isFeatureAvailable(), "feature.available") +
               stringifyFormatStatus(DalteLix.Map.Map.instance.IsOpened(), "opened");
    }
}
