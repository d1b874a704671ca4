/// <summary>
/// A construction tab for buildings: slot switching is off and the feature counts as unlocked. The
/// slot is the preset registered for the active building's signature identity, or the default value
/// when there is no manager or no active building.
/// </summary>
public class UIConstructionBuildings : UICanvasConstruction
{
    public OisterBuilding ActiveBuilding => ActiveBuildable as OisterBuilding;

    protected override MetaType GetMeta() { return MetaType.building; }

    protected override bool CanChangeSlot() { return false; }

    public override bool IsFeatureUnlocked() { return true; }

    protected override ConstructionPresetPosition solveAvailableSlot()
    {
        if (TiniesConstructionManager.instance != null)
            if (ActiveBuilding != null)
            {
                return TiniesConstructionManager.instance.presets.getBuildingPreset(ActiveBuilding.BuildingSignature.Identity);
            }

        return default;
    }

    protected override bool reactNotif(DalteLix.UIComponent.UIComponent sender, string eventName)
    {
        return base.reactNotif(sender, eventName);
    }
}
