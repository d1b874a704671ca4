/*
 * Garden care controller; each care completed for the first time is reported to the care quest
 * manager as a garden completion.
 */
using UnityEngine;

public class GardenController : CareActivityController
{
    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }

    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.garden);
    }
}
