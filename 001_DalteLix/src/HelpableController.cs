/*
 * Helpable care controller; each care completed for the first time is reported to the care quest
 * manager as a helpable completion.
 */
using UnityEngine;

public class HelpableController : CareActivityController
{
    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }
    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.helpable);
    }
}
