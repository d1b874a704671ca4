/*
 * Grid cell showing one SignatureTiny's name, icon and job icon. Its "consumed" state marks
 * whether that signature is taken or selectable.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class UiCompVesitaireGridCell : UIComponentItem
{
    public SignatureTiny signature;
    public UIComponentImage job;

    public void setupSignature(SignatureTiny sign)
    {
        signature = sign;
        SetContent(sign.ui.DisplayNameLocalized, sign.ui.getDefaultIcon());
        job.SetContent(sign.ui_icon_job);
    }

    public void setConsumed()
    {
        SetStateActive("consumed", true);
    }

    public void setAvailableForSelection()
    {
        SetStateActive("consumed", false);
    }
}
