/*
 * Selectable for the village construction overlay. The input set in input_opening opens the
 * decorator overlay, and an input bar is shown only while that opening would be accepted. It
 * follows the selector's current selection and caches the tiny and its submergence capacity, so
 * opening is refused while the tiny is in fluid and also while a care activity runs. Selection
 * tracking starts in onEnable and is undone in each of onDisabled, onDisable and onDestroy, which
 * also unsubscribe from TinyFacebook and hide the bar.
 */
using System;

using UnityEngine;

public class SelectableVillageConstructor : SelectableToggleOverlay, iTiniesFacebook
{

    [SerializeField] private UIComponentControllerInputBar input_bar;

    [SerializeField] private UIComponentControllerInput input_opening;

    [SerializeField] private ConstructionReadyUI uiNewConstruction;

    struct Selection
    {
        public BrainCritterTiny       tiny;
        public KappaCollisionInfo     kCol;
        public KappaSubmergenceInfo   kSub;

        public bool IsSet => tiny != null;
        
        /// <summary>
        /// A selection that is not a BrainCritterTiny leaves tiny null, so IsSet turns false and
        /// both capacities are cleared.
        /// </summary>
        public void set(ISelectable select)
        {
            tiny = select as BrainCritterTiny;

            if (tiny == null)
            {
                kCol = null;
                kSub = null;
                return;
            }
            
            kCol = tiny.GetCapacityOfType<KappaCollisionInfo>();
            kSub = tiny.GetCapacityOfType<KappaSubmergenceInfo>();
        }
    }
    
    /// <summary>
    /// A struct field, so selection.set changes the stored value in place.
    /// </summary>
    private Selection selection;

    public override string Summary()
    {
        return "selectable:decorator/construction";
    }

    protected override Type[] GetOverlayBlockerTypes()
    {
        return new Type[]
        {
            typeof(OverlayMapMetro),
            typeof(OverlayPause)
        };
    }

    protected override bool SolveOpeningDPad(InputDPad dpad)
    {
        return input_opening.matchInput(dpad);
    }

    protected override bool SolveOpeningButton(InputButtons button)
    {
        return input_opening.matchInput(button);
    }

    protected override TiniesOverlays OverlayToOpen()
    {
        return TiniesOverlays.decorator;
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        refreshBottomToolbar();
    }

    protected override void onEnable()
    {
        // The base first queues the object with the selector. Then the bar is initialised, the
        // selection handler is attached and fed the current tiny, and the bar is refreshed.
        base.onEnable();

        input_bar.Init();
        TinySelector.instance.onSelectionChanged += selectionChanged;
        selectionChanged(TinySelector.instance.getCurrentTiny());
        refreshBottomToolbar();
    }

    protected override void onDisabled()
    {
        base.onDisabled();
        TinyFacebook.unsub(this);
        // Removing a handler that is not attached does nothing for C# events, so running several
        // of these teardown paths causes no error.
        TinySelector.instance.onSelectionChanged -= selectionChanged;
        setBottomToolbarVisibility(false);
    }

    protected override void onDisable()
    {
        base.onDisable();
        TinyFacebook.unsub(this);
        TinySelector.instance.onSelectionChanged -= selectionChanged;
        setBottomToolbarVisibility(false);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TinyFacebook.unsub(this);
        TinySelector.instance.onSelectionChanged -= selectionChanged;
        setBottomToolbarVisibility(false);
    }

    private void selectionChanged(ISelectable select)
    {
        selection.set(select);
        refreshBottomToolbar();
    }

    public void refreshBottomToolbar()
    {
        var overlayVisible = true;
        // The bar's visibility follows CanInput, so it appears exactly when the opening conditions
        // hold.
        if (!CanInput())
        {
            overlayVisible = false;
        }

        setBottomToolbarVisibility(overlayVisible);

    }

    private void setBottomToolbarVisibility(bool visible)
    {
        // Appear or disappear is called only when the state changes, while the construction UI is
        // refreshed on every call.
        if (input_bar != null && visible != input_bar.IsVisible())
        {
            if (visible)
            {
                input_bar.AppearInstantly();
            }
            else
            {
                input_bar.DisappearInstantly();
            }
        }

        uiNewConstruction?.refreshUi();

    }


    public override bool CanInput()
    {
        // No opening while the controlled tiny is in fluid; kSub can be null when the tiny lacks
        // that capacity.
        if (TinySelector.instance.HasControlledSelection && selection.IsSet  && selection.kSub != null && selection.kSub.IsInFluid())
        {
            return false;
        }

        if (CareActivitiesShowManager.Instance != null && CareActivitiesShowManager.Instance.HasActivity)
        {
            return false;
        }

        // The base adds the reactor, map, overlay and feature checks.
        return base.CanInput();
    }

    protected override bool isFeatureAvailable()
    {
        if (!base.isFeatureAvailable())
        {
            return false;
        }

        return GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageConstruction);
    }

    public override string stringify()
    {
        string str = base.stringify();

        if (SaveMgr.HasSave)
        {
            // Queried only when a save is present.
            str += stringifyFormatStatus(GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageConstruction), "feature.unlocked");
        }

        str += stringifyFormatStatus(selection.IsSet, "selection");
        if (!selection.IsSet)
        {
            str += "\nselection.internal:-none-";
        }
        else
        {
            str += "\nselection.internal: brain?" + selection.tiny.ToString();
        }

        return str;
    }
}
