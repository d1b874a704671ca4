/*
 * Oisif care controller; each care completed for the first time is reported to the care quest
 * manager as a progress completion.
 */
using UnityEngine;

public class OisifController : CareActivityController
{
    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }
    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.progress);
    }
}
