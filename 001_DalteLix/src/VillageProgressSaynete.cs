/// <summary>
/// A SayneteInVillage progress object: setup sets its activity type, and initialization reports the
/// found state to the show manager and makes the object available when found.
/// </summary>
public abstract class VillageProgressSaynete : VillageProgressObject
{
    #region [Region] Methods:

    protected override void setupInternalEarly()
    {
        if (HardLock) return;
        base.setupInternalEarly();
        activityType = "SayneteInVillage";
        TinyFacebook.sub<VillageProgressSaynete>(this);
    }

    public override bool InitializeObject()
    {
        bool found = base.InitializeObject();
        CareActivitiesShowManager.Instance.SubscribeProgressObject(this, found);
        if (found) MakeAvailable();
        return found;
    }
    #endregion
}
