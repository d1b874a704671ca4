using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityEngine;

/// <summary>
/// Wardrobe overlay: the grid lists known wardrobe-ready tiny signatures, the wheel holds the team,
/// and closing launches travel.
/// </summary>
public class OverlayVestiaire : OverlayMediator {
    public UiCompVestiaireGrid uiGrid;
    public UiCompVestiaireWheel uiWheel;

    public DalteLix.UIComponent.UIComponentItem gridCell;

    #region getters
    private UiCompVesitaireGridCell gridSlot => uiGrid.GetSelectedChild() as UiCompVesitaireGridCell;

    private InfoConnectorArrival arrival => GlobalTeamExplo.Instance.featureTraveling.travelIntention.to;
    #endregion

    #region screen reactions

    /// <summary>
    /// Debug setup registers every tiny from the library in the encyclopedia, so the grid is not
    /// empty without a save.
    /// </summary>
    protected override void screenSetupDebug() {
        base.screenSetupDebug();

        // inject into the guardian the known tiny, only during debug
        foreach (var t in GuardianData.Instance.library.getBookByMeta(MetaType.tiny).getSignatures()) {
            Encyclopedia.Instance.AddItem(t);
        }
    }

    private SignatureTiny[] getSelectables() {
        // filter to known and vestiaire compatibles
        var sans = Encyclopedia.Instance.GetSignatures<SignatureTiny>().Where(x => x.vestiaire).ToArray();
        log($"filtered list to compat signature, remaining identitites : x{sans.Length}");
        return sans;
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        setupGrid();
        setupWheel();
    }

    /// <summary>
    /// Null when nothing is selected in the grid or the selected cell is not a wardrobe cell.
    /// </summary>
    private SignatureTiny GetGridSelectedSignature() {
        if (uiGrid.Selected) {
            if (uiGrid.GetSelectedCell() is UiCompVesitaireGridCell _cell) { return _cell.signature; }
        }

        return null;
    }

    /// <summary>
    /// Cells are built and filled before Init and Feed; SetMediator routes grid notifications to
    /// Notify.
    /// </summary>
    private void setupGrid() {
        var sans = getSelectables();
        Debug.Log("vestiaire selectables[] x" + sans.Length, this);
        var l_cells = new List<DalteLix.UIComponent.UIComponentItem>();
        foreach (var signature in sans) {
            var _item = Instantiate(gridCell);
            _item.SetContent(signature.getUiData().DisplayNameLocalized, signature.getUiData().getDefaultIcon());
            l_cells.Add(_item);
            (_item as UiCompVesitaireGridCell).setupSignature(signature);
        }

        uiGrid.Init();
        uiGrid.Feed(l_cells);
        uiGrid.SetMediator(this);
    }

    private void setupWheel() {
        uiWheel.Init();
        uiWheel.SetMediator(this);

        // The wheel starts empty with as many slots as the wheel feature reports.
        var count = GlobalTeamExplo.Instance.featureWheel.getWheelSlotCount();
        uiWheel.setTeamEmpty(count);
    }

    /// <summary>
    /// Both appear, then the grid is selected last so joystick moves act on the grid.
    /// </summary>
    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        uiGrid.Appear();
        uiWheel.Appear();
        uiWheel.Select();
        uiGrid.Select();
    }

    protected override bool OnButtonReleased(InputButtons type) {
        // North button confirms on release, through the same checks as the InputProcessed event.
        if (type == InputButtons.PAD_NORTH) {
            onTeamConfirmation();
            return true;
        }

        return base.OnButtonReleased(type);
    }

    public override void Notify(DalteLix.UIComponent.UIComponent sender, string eventName) {
        log("ui notif : " + sender.name + " : " + eventName, sender);
        switch (eventName) {
            // steal wheel slot focus from the other slot
            // this is not swapping, the cell need to be removed from it's original wheel slot
            // nor naming stay the same :

            case "CHILD_SELECTION" when sender == uiGrid && uiWheel.wheelSlot != null:
                // Whenever the grid selection changes, the signature under it is shown in the
                // active wheel slot.
                uiWheel.wheelSlot.setFocused(GetGridSelectedSignature());
                break;
            // actually process the vestiaire selection
            case "InputProcessed":
                onTeamConfirmation();
                break;
        }
    }

    /// <summary>
    /// Closes only when validate is unlocked and the team is full; otherwise it logs and stays
    /// open.
    /// </summary>
    private void onTeamConfirmation() {
        log("validate vestiaire");

        // know how this is controlled, disabled or not, needs far more refactor
        // i don't have the time to make a clean uml/sos schema
        // i don't have the time for double entry, more verif needed, but all of it doesn't bring me happyness
        // plus it's functional at least
        if (uiWheel.btnValidate.IsLocked()) {
            Debug.LogWarning("can't confirm : validate is locked");
            return;
        }

        if (!uiWheel.isFullTeam()) {
            Debug.LogWarning("team is not completed");
            return;
        }

        // we're good, agreg the team
        close();
    }

    /// <summary>
    /// An empty team returns to the metro map instead of travelling; otherwise jobs are injected
    /// before travel starts.
    /// </summary>
    protected override void reactAfterClosing() {
        base.reactAfterClosing();
        if (uiWheel.CountTeam <= 0) {
            OverlayMapMetro.call(null);
            return;
        }

        GlobalTeamExplo.Instance.injectJobs(uiWheel.team.ToArray());
        var arrivee = arrival;
        if (arrivee == null) {
            Debug.LogWarning("nowhere to go ?");
            return;
        }

        log("<b>traveling to</b>" + arrivee.stringify());

        MiomesStreamer.travelToArrival(arrivee);
    }

    /// <summary>
    /// Only the left stick moves the grid, and only while the grid holds selection; 1 is next,
    /// anything else previous.
    /// </summary>
    protected override void inputHorizontal(InputJoystickSide side, int direction) {
        base.inputHorizontal(side, direction);
        if (side != InputJoystickSide.LEFT) { return; }

        if (!uiGrid.Selected) { return; }

        if (direction == 1) {
            uiGrid.MoveNext(1);
        } else { uiGrid.MovePrev(1); }
    }

    protected override void inputVertical(InputJoystickSide side, int direction) {
        base.inputVertical(side, direction);
        if (side != InputJoystickSide.LEFT) { return; }

        if (!uiGrid.Selected) { return; }

        if (direction == 1) {
            uiGrid.MoveDown(1);
        } else { uiGrid.MoveUp(1); }
    }
    #endregion
}
