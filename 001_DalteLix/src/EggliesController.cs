/*
 * Drives the village egg fields through little, mid and big eggs to hatching, and records the
 * current stage. Each stage method sets State and then grows specific fields by fixed position in
 * eggsFields. GrowAllEggFields_Auto advances at most one stage per call, and only when the
 * condition for the next stage is satisfied.
 */
using fwp.halpers;
using UnityEngine;

public class EggliesController : OisterBase
{
    [Header("Egg Controller")]
    [SerializeField, ReadOnly] private EggliesState eggliesState;
    /// <summary>
    /// Positions 0 to 5 are used, so the array needs at least six entries; SetupFieldList fills it
    /// from active children in hierarchy order.
    /// </summary>
    [SerializeField] VillageEggsField[] eggsFields;
    [SerializeField] private DataCondevMajor condev_mid;
    [SerializeField] private DataCondevMajor condev_big;

    public EggliesState State { get { return eggliesState; } private set { eggliesState = value; } }
    /// <summary>
    /// Mid needs the Lil stage plus condev_mid; big needs the Mid stage plus condev_big.
    /// </summary>
    public bool ReadyToGrowMid { get { return eggliesState == EggliesState.LilEggs && condev_mid.IsSatisfied; } }
    public bool ReadyToGrowBig { get { return eggliesState == EggliesState.MidEggs && condev_big.IsSatisfied; } }

    [ContextMenu("Setup Fields List")]
    private void SetupFieldList()
    {
        eggsFields = GetComponentsInChildren<VillageEggsField>(false);
    }

    /// <summary>
    /// Does nothing from any other stage, Big and Hatched included.
    /// </summary>
    public void GrowAllEggFields_Auto()
    {
        if (ReadyToGrowMid)
            GrowAllEggFields_Mid();
        else if (ReadyToGrowBig)
            GrowAllEggFields_Big();
    }

    [ContextMenu("LilGrow Eggs")]
    public void GrowAllEggFields_Lil()
    {
        State = EggliesState.LilEggs;

        eggsFields[0].GrowEggs_Lil();
        eggsFields[1].GrowEggs_Lil();
        eggsFields[4].GrowEggs_Lil();
    }

    [ContextMenu("MidGrow Eggs")]
    public void GrowAllEggFields_Mid()
    {
        State = EggliesState.MidEggs;

        eggsFields[0].GrowEggs_Mid();
        eggsFields[1].GrowEggs_Mid();
        eggsFields[2].GrowEggs_Lil();
        eggsFields[3].GrowEggs_Lil();
        eggsFields[4].GrowEggs_Mid();
        eggsFields[5].GrowEggs_Lil();
    }

    [ContextMenu("BigGrow Eggs")]
    public void GrowAllEggFields_Big()
    {
        State = EggliesState.BigEggs;

        eggsFields[1].GrowEggs_Big();
        eggsFields[2].GrowEggs_Mid();
        eggsFields[3].GrowEggs_Mid();
    }

    [ContextMenu("Hatch Eggs")]
    public void HatchAllEggFields()
    {
        State = EggliesState.Hatched;

        eggsFields[0].GrowEggs_Big();
        eggsFields[1].HatchEggs();
        eggsFields[4].GrowEggs_Big();
    }
}
