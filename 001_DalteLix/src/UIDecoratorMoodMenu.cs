/*
 * Lets the player pick up to three ornament variants for the selected village mood zone from the
 * active tab's carousel. Browsing items previews a ghost ornament on the zone. Validating a toggle
 * rebuilds a flag value from all selected items and applies it to the zone's visual. Deselection
 * resets the carousel and clears the preview, and the label shows the tab's localized name with
 * the count out of the maximum.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDecoratorMoodMenu : UiDecoratorMenuTabs
{
    private const int MAX_TOGGLE = 3;
    public UIComponentControllerInput selectInput;
    public UIComponentControllerInput resetInput;
    [Header("UI components")]
    [SerializeField, Tooltip("UI.Text: nom de l'objet hovered par le cursor")]
    private DalteLix.UIComponent.UIComponentText selectionName;
    
    protected UICanvasMood ActiveMoodTab => ActiveTab as UICanvasMood;

    #region View
    [SerializeField, ReadOnly]
    private int currCarousselItemIndex = 0;
    protected override bool isVerbose() => base.isVerbose() || Terbosity.Construction;
    protected override UIComponentControllerInput[] GetInputs()
    {
        return new UIComponentControllerInput[] { footer.close, resetInput, selectInput };
    }
    public override void Init()
    {
        AddChild(selectionName);
        base.Init();
    }
    public override void Select()
    {
        // Refreshes the count label, then locks the camera while ornaments are chosen.
        base.Select();
        refreshSelectionName();

        SendNotification("LockCamera");
    }
    public override void Deselect()
    {
        base.Deselect();
        TiniesConstructionManager.instance.ClearGhostPreviewOfZoneSelected();
    }
    #endregion

    protected override bool processButtonReleased(InputButtons button)
    {
        // Untoggling is always allowed, but toggling on is refused silently once three items are
        // on. For example, with three toggled, selecting a fourth returns true and changes
        // nothing. Locked slots return false, so the press counts as unhandled.
        if (UIComponentControllerInputBar.IsButton(button, this.selectInput))
        {
            // don't exceeds max toggled length
            int countToggled = ActiveMoodTab.caroussel.CountToggled;
            var toggle = ActiveMoodTab.caroussel.GetCurentSlot() as UIComponentCarousselItemToggle;
            if (toggle.IsLocked())
            {
                Debug.LogWarning("carrous.slot: locked", this);
                return false;
            }
            if (toggle.IsToggled || countToggled < MAX_TOGGLE)
            {
                toggle.Toggle();
            }
            return true;
        }
        else
        {
            return base.processButtonReleased(button);
        }
    }
    protected override bool reactNotif(DalteLix.UIComponent.UIComponent sender, string eventName)

    {
        switch (eventName)
        {
            case "Valid":
                {
                    UICanvasMood child = ActiveMoodTab;

                    // Only a toggle item sender triggers the flag rebuild; other senders go to the
                    // base handler.
                    if (sender is UIComponentCarousselItemToggle cititem)
                    {
                        // generate flags
                        VillageOrnement flags = BuildOrnamentFlagFromSelectedItems(child.caroussel);
                        SignatureOrnament.logFlag(flags);
                        TiniesConstructionManager.instance.zones_moods.LastSelected_zone.UpdateOrnamentVisual(child.signature.OrnementType, flags);
                        refreshSelectionName();
                    }
                    else
                    {
                        return base.reactNotif(sender, eventName);
                    }
                }
                break;
            case "TAB_SWITCHING":
            case "CHILD_SELECTION":

                // Both events store the carousel index and preview it as a ghost on the last
                // selected zone.
                currCarousselItemIndex = ActiveMoodTab.caroussel.GetCurrentItemIndex();
                refreshSelectionName();
                TiniesConstructionManager.instance.zones_moods.LastSelected_zone.PreviewGhostOrnament(ActiveMoodTab.signature.OrnementType, currCarousselItemIndex);
                break;
            case "DESELECTION":
                // Deselect called when clicking to close the decorator from the footer close button
                ActiveMoodTab.caroussel.ResetCaroussel();
                TiniesConstructionManager.instance.ClearGhostPreviewOfZoneSelected();
                break;
            default:
                return base.reactNotif(sender, eventName);
        }
        return true;
    }
    private void refreshSelectionName()
    {
        string contentLoca = ActiveMoodTab.signature.localization_uid;
        selectionName.text.text = TiniesLocalizationQuery.extractLocalization(contentLoca);
        selectionName.text.text += " (" + ActiveMoodTab.caroussel.CountToggled.ToString() + " / " + MAX_TOGGLE.ToString() + ")";
    }

    /// <summary>
    /// Item i maps to bit i + 1, leaving bit 0 unused. For example, selecting items 0 and 2 sets
    /// bits 1 and 3, giving the value 10.
    /// </summary>
    private VillageOrnement BuildOrnamentFlagFromSelectedItems(UIComponentCaroussel caroussel)
    {
        // index + 1 == flagpos
        CarousselItemContent[] contents = caroussel.getContents();
        VillageOrnement output = VillageOrnement.none;
        for (int i = 0; i < contents.Length; i++)
        {
            if(contents[i].selected)
            {
                output = output | (VillageOrnement)(1 << (i + 1));
            }
        }
        return output;
    }
    /// <summary>
    /// Each set bit from 1 to 31 yields index bit - 1, so the value 10 gives [0, 2].
    /// </summary>
    private int[] BuildVariantArray(VillageOrnement flags)
    {
        List<int> variants = new List<int>();

        // flagpos commence à 1
        for (int flagpos = 1; flagpos <= 31; flagpos++)
        {
            VillageOrnement mask = (VillageOrnement)(1 << flagpos);

            if ((flags & mask) != 0)
            {
                // ton index 0-based dans le tableau
                variants.Add(flagpos - 1);
            }
        }
        return variants.ToArray();
    }
}
