/*
 * Abstract five-slot radial wheel that lists team members. Before opening, it creates the cells
 * once and reuses them afterwards. It then fills the first team-count cells with each member's
 * circus colour, name and icon, enabled per IsTinyCellSelectable, and sets the remaining cells to
 * the empty sprite, disabled. After opening, the wheel appears and preselects the current
 * controllable. Left-stick motion then moves the highlight, and the wheel's notifications keep
 * currentSelectionIndex in step. Pressing the opening button again after a half-second delay, or
 * releasing PAD_EAST, closes the wheel and rewinds the time-scale clip.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public abstract class OverlayTinyWheel : OverlayMediator
{
    public UIComponentWheel  selectionWheel;
    public GameObject        wheelCellPrefab;
    public string            backgroundImagePath;
    public Sprite            emptySprite;
    public ClipAnimotionController      timeScaleController;

    /// <summary>
    /// Fixed cell count; team members past index 4 get no cell.
    /// </summary>
    const int SLOTS = 5;
	UIComponentItem[] instantiatedCells;
    protected int currentSelectionIndex { get; private set; }
    /// <summary>
    /// Time.time before which pressing the opening button does not close the wheel.
    /// </summary>
    float closeWheelByReleasingButtonMinTime = 0f;

    protected override bool isOpenDuringSetup() {
        return false;
    }

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();

        // Opening at t=10 means only a press at t≥10.5 can close the wheel.
        closeWheelByReleasingButtonMinTime = Time.time + 0.5f;
        selectionWheel.Init();
        // Cells are instantiated and fed to the wheel only on the first opening; later openings
        // just reconfigure them, because the team may have changed.
        if( instantiatedCells == null )
        {
            instantiatedCells = GenerateWheelCells();
            selectionWheel.Feed( instantiatedCells );
        }

        Configure( instantiatedCells );
        selectionWheel.SetMediator( this );

        if(timeScaleController)
            timeScaleController.Play();
    }

    UIComponentItem[] GenerateWheelCells() {
        UIComponentItem[] cells = new UIComponentItem[SLOTS];
        for( int i = 0; i < cells.Length; i++ )
        {
            GameObject g = Instantiate( wheelCellPrefab );
            cells[i] = g.GetComponent<UIComponentItem>();
        }

        return cells;
    }

    void Configure( UIComponentItem[] wheelCells ) {
        for( int i = 0; i < wheelCells.Length; i++ ) {
            // With a team of 3, cells 0–2 are configured as active and cells 3–4 as empty and
            // disabled.
            if( i < Singleton<TinyTeam>.instance.Count ){
                ConfigureActiveCell( wheelCells[i], Singleton<TinyTeam>.instance[i] );
            }
            else {
                ConfigureInactiveCell( wheelCells[i] );
            }
        }
    }

    void ConfigureActiveCell( UIComponentItem cell, BrainCritterTiny tiny ) {
        Color circusColor = GetCircusColorOf( tiny );
        SetBackgroundColorOf( cell.transform, circusColor );

        ( string name, Sprite picture ) = GetNameAndPictureOf(tiny);
        cell.SetContent( name, picture );

        if( IsTinyCellSelectable(tiny) ) {
            cell.Enable();
        } else {
            cell.Disable();
        }
    }

    void ConfigureInactiveCell( UIComponentItem cell ) {
        cell.SetContent( string.Empty, emptySprite );
        cell.Disable();
    }

    protected Color GetCircusColorOf( BrainCritterTiny tiny ) {
        return tiny.GetConcreteCapacityOfType<KappaCircusProxy>().GetColor();
    }

    protected (string, Sprite) GetNameAndPictureOf( BrainCritterTiny tiny ) {
        SignatureUi ui = tiny.signature.getUiData();
        return ( ui.DisplayNameLocalized, ui.getDefaultIcon() );
    }

    protected Color GetBackgroundColorOf( Transform cell ) {
        return GetBackgroundImageOf(cell).color;
    }
    protected void SetBackgroundColorOf( Transform cell, Color color ) {
        Image im = GetBackgroundImageOf(cell);
        // Only RGB comes from the circus colour; the image keeps its own alpha.
        im.color = new Color( color.r, color.g, color.b, im.color.a );
    }

    Image GetBackgroundImageOf( Transform cell ) {
        // backgroundImagePath is resolved relative to the cell. If Find returns null, the
        // GetComponent call throws.
        return cell.Find(backgroundImagePath).GetComponent<Image>();
    }

	protected override void reactAfterOpening()
    {
        base.reactAfterOpening();

        selectionWheel.Appear().Forget();
        // The wheel is asked to select the current controllable's team index. The index the wheel
        // actually reports back is what gets stored.
        selectionWheel.Select( GetIndexOfSelectedTiny() );
        currentSelectionIndex = selectionWheel.GetSelectedChildIndex();
    }

    int GetIndexOfSelectedTiny() {
        BrainCritterTiny selected = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        return Singleton<TinyTeam>.instance.GetIndexOf(selected);
    }

    protected abstract bool IsTinyCellSelectable( BrainCritterTiny tiny );

    protected abstract InputButtons OpeningButton();
    protected override bool OnButtonPressed( InputButtons type )
    {
        if ( type == OpeningButton() && Time.time >= closeWheelByReleasingButtonMinTime ) {
            CloseWheel();
            return true;
        }

        return base.OnButtonPressed(type);
    }

    protected override bool OnButtonReleased( InputButtons type )
    {
        if ( type == InputButtons.PAD_EAST ) {
            CloseWheel();
            return true;
        }

        return base.OnButtonReleased(type);
    }

    protected virtual void CloseWheel()
    {
        if(timeScaleController)
            timeScaleController.Rewind();
        close();
    }

    protected override void inputStick( InputJoystickSide joy, Vector2 direction ) {
        base.inputStick( joy, direction );
        // A zero direction is ignored, so a resting stick does not move the highlight.
        if( joy == InputJoystickSide.LEFT && direction != Vector2.zero ) {
            selectionWheel.MoveIn( direction );
        }
    }

    public override void Notify( UIComponent sender, string eventName ) {
        bool isWheelCellSelectionOnChange = sender == selectionWheel && eventName == "CHILD_SELECTION";
        // Only this wheel's CHILD_SELECTION events count, and only while it is selected.
        if( isWheelCellSelectionOnChange && selectionWheel.Selected ) {
            OnWheelSelectionChanged( selectionWheel.GetSelectedChildIndex() );
        }
    }

    protected virtual void OnWheelSelectionChanged( int index ) {
        currentSelectionIndex = index;
    }
}
