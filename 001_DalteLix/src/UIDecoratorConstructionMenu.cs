/*
 * A tab menu that answers a construction tab's "LockCameraOnBuildable" notice by aligning the
 * decorator's camera on the active tab's buildable; every other notice goes to the base handler.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class UIDecoratorConstructionMenu : UiDecoratorMenuTabs
{
    public Transform buildablesAnchor;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
    public UICanvasConstruction ActiveTabBuild => ActiveTab as UICanvasConstruction;



    protected override bool reactNotif(DalteLix.UIComponent.UIComponent sender, string eventName)
    {
        if (eventName == "LockCameraOnBuildable")
        {
            ODecorator.alignCameraToBuildable(ActiveTabBuild.ActiveBuildable);
            return true;
        }

        return base.reactNotif(sender, eventName);
    }
}
