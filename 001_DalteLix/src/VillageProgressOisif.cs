/// <summary>
/// An OisifVillager progress object: setup sets its activity type, and initialization reports the
/// found state to the show manager and makes the object available when found.
/// </summary>
public abstract class VillageProgressOisif : VillageProgressObject
{
    #region [Region] Methods:
    protected override void setupInternalEarly()
    {
        if (HardLock) return;
        base.setupInternalEarly();
        activityType = "OisifVillager";
        TinyFacebook.sub<VillageProgressOisif>(this);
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
