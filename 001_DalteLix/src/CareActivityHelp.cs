/*
 * Help activities register as help only when not hard-locked. They report each initialization
 * result to the show manager's helpable list, unless a care event manages them, in which case
 * initialization is skipped and returns false.
 */
using UnityEngine;

public abstract class CareActivityHelp : CareActivityAnimated
{
    protected override void setupInternalEarly()
    {
        if (!HardLock)
        {
            base.setupInternalEarly();

            activityType = "Help_";

            TinyFacebook.sub<CareActivityHelp>(this);
        }
    }

    public override bool InitializeObject()
    {
        if (IsManagedbyCareEvent)
        {
            return false;
        }

        bool success = base.InitializeObject();

        CareActivitiesShowManager.Instance.SubscribeHelpable(this, success);
        
        return success;
    }

    protected override string getStamp()
    {
        return "[CareActivity Help] ";
    }
}
