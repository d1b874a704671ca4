/*
 * One wheel position that shows a member's head and job icons. setDefault enables, deselects and
 * empties the slot, and setFocused selects it and shows a member. setFilled turns the "filled"
 * state on and shows the given member, and Disable also clears the icons.
 */
using DalteLix.UIComponent;

public class UiCompVestiaireWheelSlot : UIComponent
{
    public UIComponentImage head, job;

    public void setDefault()
    {
        Enable();
        Deselect();
        SetStateActive("filled", false);
        applyUiData(null);
    }

    public void setFocused(SignatureTiny tiny)
    {
        Select();
        applyUiData(tiny);
    }

    public override void Disable()
    {
        base.Disable();
        applyUiData(null);
    }

    public void setFilled(SignatureTiny signature)
    {
        SetStateActive("filled", true);
        applyUiData(signature);
    }

    void applyUiData(SignatureTiny tiny)
    {
        // A null member clears both images instead of keeping the previous icons.
        if (tiny != null)
        {
            head.SetContent(tiny.ui.iconFocus);
            job.SetContent(tiny.ui_icon_job);
        }
        else
        {
            head.SetContent(null);
            job.SetContent(null);
        }
    }
}
