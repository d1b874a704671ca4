/*
 * Overlay page wrapping a building customizer. Customize hands it the building, and appearing
 * enables and selects it and locks the camera. Left-stick input then moves between the
 * customizer's children vertically or steps the selected carousel horizontally.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class UiDecoratorCustomizeMenu : UIOverlaySubscreen
{
    public UIBuildingCustomizer customizer;
    protected override UIComponentControllerInput[] GetInputs()
    {
        return new UIComponentControllerInput[] {
            footer.close
        };
    }
    public override void Init()
    {
        base.Init();
        customizer.SetMediator(this);
        customizer.Init();
        AddChild(customizer);
    }
    public void Customize(OisterBuilding building)
    {
        customizer.SetBuildingRef(building);
    }
    public override void AppearInstantly()
    {
        // The customizer is enabled and selected before the base appearance runs.
        customizer.Enable();
        customizer.Select();
        SendNotification("LockCamera");
        base.AppearInstantly();
    }
    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if(joy == InputJoystickSide.LEFT)
        {
            // Only a direction of exactly 1 moves forward, while any negative value moves back.
            // The event still reaches base either way.
            if(direction == 1)
            {
                customizer.MoveNext(1);
            }
            else if(direction < 0)
            {
                customizer.MovePrev(1);
            }
        }
        return base.processInputVertical(joy, direction);
    }
    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if(joy == InputJoystickSide.LEFT)
        {
            UIComponentCaroussel selectedChild = customizer.GetSelectedChild() as UIComponentCaroussel;
            if(direction == 1)
            {
                selectedChild.MoveNext(1);
            }
            else if(direction == -1)
            {
                selectedChild.MovePrev(-1);
            }
        }
        return base.processInputHorizontal(joy, direction);
    }
}
