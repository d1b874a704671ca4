/*
 * Keeps a group of OisterEgg children at a growth stage that survives saves. The stage is stored
 * as an int in a TaveInt blob and read back as an EggliesState. After the village is serialized,
 * the stored stage is applied to the eggs again. Each growth method writes its stage to the save
 * and then calls the matching method on every egg in the list.
 */
using fwp.save;
using UnityEngine;

public class VillageEggsField : TiniesVillageObject, iTiniesSavable
{
    [Header("Egglies Common")]
    [SerializeField] private OisterEgg[] eggs;


    #region GETTER/SETTER

    private EggliesState FieldState => (EggliesState)save.Get();
    private TaveInt save => SaveBlob as TaveInt;

    #endregion

    public override iTinyBlob createBlob() => new TaveInt(this);

    /// <summary>
    /// Fills eggs from this object's children through the editor context menu; otherwise the array
    /// is the serialized inspector list.
    /// </summary>
    [ContextMenu("Setup Eggs List")]
    private void SetupEggsList() => eggs = GetComponentsInChildren<OisterEgg>();

    protected override void onVillageSerialized() {
        base.onVillageSerialized();
        SetupAllEggFields();
    }

    /// <summary>
    /// Nurished, Hidden and any value not listed leave the eggs unchanged. Applying a stored stage
    /// also writes that same value back to the save.
    /// </summary>
    private void SetupAllEggFields() {
        switch(FieldState) {
            case EggliesState.Nurished: break;
            case EggliesState.LilEggs: GrowEggs_Lil(); break;
            case EggliesState.MidEggs: GrowEggs_Mid(); break;
            case EggliesState.BigEggs: GrowEggs_Big(); break;
            case EggliesState.Hatched: HatchEggs(); break;
            case EggliesState.Hidden: break;
        }
    }

    [ContextMenu("Lil Eggs")]
    public void GrowEggs_Lil() {
        // Only this stage's egg method runs; the earlier stages are not applied first.
        save.Set((int)EggliesState.LilEggs);
        foreach(OisterEgg egg in eggs) egg.Grow_Lil();
    }

    [ContextMenu("Mid Eggs")]
    public void GrowEggs_Mid() {
        save.Set((int)EggliesState.MidEggs);
        foreach(OisterEgg egg in eggs) egg.Grow_Mid();
    }

    [ContextMenu("Big Eggs")]
    public void GrowEggs_Big() {
        save.Set((int)EggliesState.BigEggs);
        foreach(OisterEgg egg in eggs) egg.Grow_Big();
    }

    [ContextMenu("Hatch Eggs")]
    public void HatchEggs() {
        save.Set((int)EggliesState.Hatched);
        foreach(OisterEgg egg in eggs) egg.Hatch();
    }
}
