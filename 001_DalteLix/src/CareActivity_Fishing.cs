/*
 * Fishing play activity with a context-menu MakeAvailable and its own success path when a care
 * event manages it.
 */
using UnityEngine;

public class CareActivity_Fishing : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    public override void OnActivitySuccess()
    {
        // Under a care event, success only fills the village happiness bar and reports completion
        // through OnComplete, skipping the base success handling.
        if (IsManagedbyCareEvent)
        {
            VillageHappiness.Instance.IncHappinessBar(happinessPower, transform.position, showHappinessVFX);
            OnComplete?.Invoke(this);
            return;
        }
        base.OnActivitySuccess();
    }

    protected override string getStamp()
    {
        return "[CareActivity Fishing] ";
    }
}
