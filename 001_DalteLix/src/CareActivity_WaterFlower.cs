/*
 * A garden watering activity that behaves exactly like CareActivity_Garden apart from its log
 * stamp, with a context-menu entry that makes it available.
 */
using UnityEngine;

/// <summary>
/// Gere l'activite d'arrosage des fleurs.
/// </summary>
public class CareActivity_WaterFlower : CareActivity_Garden
{

    #region [Region] Methods
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    #region [Region] Events

    protected override string getStamp() { return "[CareActivity WaterFlower] "; }
    #endregion
    #endregion
}
