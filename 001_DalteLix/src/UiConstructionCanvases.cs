/*
 * Two construction tabs that differ only in their meta type and in the village feature that
 * unlocks them; both allow changing slot.
 */
using UnityEngine;


public class UiConstructionFlowers : UICanvasConstruction
{
    protected override MetaType GetMeta()
        => MetaType.flower;

    protected override bool CanChangeSlot()
        => true;

    public override bool IsFeatureUnlocked()
        => GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageFlowers);
}
public class UiConstructionSculptures : UICanvasConstruction
{
    protected override MetaType GetMeta()
        => MetaType.sculpture;
    protected override bool CanChangeSlot()
        => true;
    public override bool IsFeatureUnlocked()
        => GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageSculptures);
}
