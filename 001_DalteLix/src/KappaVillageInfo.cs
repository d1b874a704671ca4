/*
 * Stores an activity trigger set through setLandlord. The brain counts as landlord while one is
 * set, and passing null clears it.
 */
using UnityEngine;

public class KappaVillageInfo : KappaInfoProvider
{
    [SerializeField, ReadOnly] OisterActivityTrigger activity;
    public void setLandlord(OisterActivityTrigger act)
    {
        this.activity = act;
    }

    public bool IsLandlord { get { return this.activity != null; } }
}
