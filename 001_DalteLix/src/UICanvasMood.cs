/*
 * Shows the ornaments of one type for the zone last selected in the construction manager. Each
 * carousel item stands for one ornament flag. Its availability comes from the global village
 * unlock list, and its selected mark comes from the zone's saved ornaments. The footer offers
 * close, reset and valid, in that order.
 */
using System.Linq;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public class UICanvasMood : UIOverlaySubscreen
{
    public UIComponentControllerInput resetInput;

    [Header("UI Components")]
    public UIComponentCaroussel caroussel;

    public SignatureOrnament signature;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.Construction;

    protected override UIComponentControllerInput[] GetInputs()
    {
        return new UIComponentControllerInput[] { footer.close, resetInput, footer.valid };
    }

    public override void Init()
    {
        AddChild(caroussel);
        base.Init();
    }

    public override void Select()
    {
        base.Select();
        // Content is rebuilt after the base selection on every Select, so it follows any zone
        // chosen since the last visit.
        InitializeItemCaroussel();
    }

    void InitializeItemCaroussel()
    {
        if (TiniesConstructionManager.instance == null)
        {
            Debug.LogError("can't init caroussel if constructor manager is null");
            return;
        }

        VillageZoneMood zonemood = TiniesConstructionManager.instance.zones_moods.LastSelected_zone;
        VillageOrnement currentOrned = VillageOrnement.none;

        VillageMoods.ZoneOrnamentsSaveData data = zonemood.Ornements;
        if (data != null)
        {
            currentOrned = data.get(signature.OrnementType);
        }

        // One item per enum name minus one; item i uses flag 1 << (i + 1), so bit 0 is never
        // offered. For example, four names give three items with flags 2, 4 and 8.
        CarousselItemContent[] content = new CarousselItemContent[System.Enum.GetNames(typeof(VillageOrnement)).Length - 1];
        for (int i = 0; i < content.Length; i++)
        {
            int element = 1 << (i + 1);
            VillageOrnement ornement = (VillageOrnement)element;
            bool available = GlobalVillageFeatures.Instance.ornements.isUnlock(ornement);
            bool owned = currentOrned.HasFlag(ornement);

            content[i] = new CarousselItemContent(
                signature.getIconForVariant(i),
                Color.white, signature.getUIBgColorForVariant(i),
                available
            );

            content[i].selected = owned;
            content[i].debug = "item#" + ornement;
        }

        caroussel.SetContent(content);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        // The left stick is consumed for any direction, zero included; other sticks return false
        // without reaching the base handler.
        if (joy == InputJoystickSide.LEFT)
        {
            if (direction == 1) caroussel.MoveNext(1);
            if (direction == -1) caroussel.MovePrev(-1);
            return true;
        }

        return false;
    }
}
