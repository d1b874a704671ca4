/*
 * Turns the tiny wheel into a selector opened with BL. Any close, including releasing PAD_SOUTH,
 * the base's opening-button press or PAD_EAST, makes the team member at the highlighted index the
 * controllable selection.
 */
using System.Buffers;
using System.Data.SqlTypes;
using UnityEngine;

public class OverlayTinySelection : OverlayTinyWheel {
    protected override bool IsTinyCellSelectable( BrainCritterTiny tiny ) {
        return tiny.IsSelectable();
    }

    protected override InputButtons OpeningButton() {
        return InputButtons.BL;
    }

    protected override bool OnButtonReleased(InputButtons type) {
        if( type == InputButtons.PAD_SOUTH ) {
            CloseWheel();
            return true;
        }

        return base.OnButtonReleased(type);
    }

    protected override void CloseWheel() {
        base.CloseWheel();
        // currentSelectionIndex comes from the wheel's selection when opened and from later
        // CHILD_SELECTION notifications.
        SelectTinyByIndex( currentSelectionIndex );
    }

    void SelectTinyByIndex( int index ) {
        // The index goes straight into TinyTeam, so it relies on the highlighted cell matching a
        // team slot.
        TinySelector.instance.setControllableSelection( DalteLix.Singleton.Singleton<TinyTeam>.instance[index] );
    }
}
